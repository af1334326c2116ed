# make: the add-in, the user32 stand-in and the platform stand-in, into out/.
# make test: the tests, headless. make run: the add-in in the platform stand-in, headless, reading standard input.
OUT = out
NUNIT = $(or $(NUGET_PACKAGES),$(HOME)/.nuget/packages)/nunit.consolerunner/3.16.3/tools/nunit3-console.exe
HEADLESS = LANG=C.UTF-8 xvfb-run -a -s "-screen 0 1024x768x24" sh -c 'trayer --align right >/dev/null 2>&1 & sleep 1; exec "$$@"' headless

all: $(OUT)/libuser32.so
	dotnet build -nologo -v q stubs/Host1C -o $(OUT)

$(OUT)/libuser32.so: stubs/user32/user32.c
	mkdir -p $(OUT)
	gcc -shared -fPIC -O2 -Wall -o $@ $< -lgdiplus

test: all
	dotnet build -nologo -v q tests -o $(OUT)
	$(HEADLESS) mono $(NUNIT) $(OUT)/Tray1C.Tests.dll --noresult

run: all
	@$(HEADLESS) mono $(OUT)/Host1C.exe

.PHONY: all test run
