using System;
using System.Reflection;

namespace Drarolor
{
	/// <summary>
	/// Summary description for About.
	/// </summary>
	public class About
	{
		public static string AssemblyTitle
		{
			get
			{
				object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
				if (attributes.Length > 0)
				{
					AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
					if (titleAttribute.Title != "")
					{
						return titleAttribute.Title;
					}
				}
				// The title falls back to the assembly file name without extension when the
				// attribute is missing or its Title is empty; the other properties simply return
				// an empty string in that case.
				return System.IO.Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
			}
		}

		public static string AssemblyVersion
		{
			get
			{
				return Assembly.GetExecutingAssembly().GetName().Version.ToString();
			}
		}

		public static string AssemblyDescription
		{
			get
			{
				object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
				if (attributes.Length == 0)
				{
					return "";
				}
				// Only the first attribute found is used; with inherit set to false, attributes on
				// base assemblies are not considered.
				return ((AssemblyDescriptionAttribute)attributes[0]).Description;
			}
		}

		public static string AssemblyTrademark
		{
			get
			{
				object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTrademarkAttribute), false);
				if (attributes.Length == 0)
				{
					return "";
				}
				return ((AssemblyTrademarkAttribute)attributes[0]).Trademark;
			}
		}

		public static string AssemblyProduct
		{
			get
			{
				object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
				if (attributes.Length == 0)
				{
					return "";
				}
				return ((AssemblyProductAttribute)attributes[0]).Product;
			}
		}

		public static string AssemblyCopyright
		{
			get
			{
				object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
				if (attributes.Length == 0)
				{
					return "";
				}
				return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
			}
		}

		public static string AssemblyCompany
		{
			get
			{
				object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
				if (attributes.Length == 0)
				{
					return "";
				}
				return ((AssemblyCompanyAttribute)attributes[0]).Company;
			}
		}

		public static string GetAboutInfo()
		{
			// Lines are separated by "\n", with no newline after the trademark, and empty
			// attributes still produce empty lines, so the line count stays fixed. The description
			// is read by its own property but is not part of this text.
			string info = "";
			info += string.Format("About {0}", AssemblyTitle) + "\n";
			info += AssemblyProduct + "\n";
			info += string.Format("Version {0}", AssemblyVersion) + "\n";
			info += AssemblyCopyright + "\n";
			info += AssemblyCompany + "\n";
			info += AssemblyTrademark;
			return info;
		}
	}
}
