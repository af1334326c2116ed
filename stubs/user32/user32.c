/*
 * Stand-in for Windows' user32, for running the add-in under Mono on Linux (not a part of the add-in).
 * It keeps its own table of windows and implements the calls the add-in declares in winapi.cs,
 * CreateWindowEx and IsWindowVisible for the host, GetPixel (gdi32's) and GetFlashCount to read
 * what was drawn and flashed. Strings are UTF-8, as Mono marshals CharSet.Auto.
 * A window DC is a libgdiplus graphics on a bitmap kept for the window, which Graphics.FromHdc accepts.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef intptr_t HWND;
typedef int (*ENUMPROC)(HWND, intptr_t);
typedef struct { int left, top, right, bottom; } RECT;
typedef struct { int length, flags, showCmd, ptMinX, ptMinY, ptMaxX, ptMaxY; RECT rcNormal; } WINDOWPLACEMENT;

int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, void *scan0, void **bitmap);
int GdipGetImageGraphicsContext(void *image, void **graphics);
int GdipDeleteGraphics(void *graphics);
int GdipBitmapGetPixel(void *bitmap, int x, int y, uint32_t *argb);

#define MAX_WINDOWS 256
#define FIRST_HANDLE 0x1000
#define WS_VISIBLE 0x10000000

struct window {
	HWND parent;
	char *cls, *text;
	int pid, visible, showCmd, flashed, flashCount;
	RECT rect;
	void *bitmap, *dc;
};

static struct window windows[MAX_WINDOWS];
static int count;

static struct window *get(HWND h)
{
	return h >= FIRST_HANDLE && h < FIRST_HANDLE + count ? &windows[h - FIRST_HANDLE] : NULL;
}

static int matches(const char *want, const char *have)
{
	return want == NULL || strcmp(want, have) == 0;
}

HWND CreateWindowEx(int exStyle, const char *cls, const char *text, int style, int x, int y,
	int width, int height, HWND parent, void *menu, void *instance, void *param)
{
	if (count == MAX_WINDOWS)
		return 0;
	struct window *w = &windows[count];
	w->parent = parent;
	w->cls = strdup(cls ? cls : "");
	w->text = strdup(text ? text : "");
	w->pid = getpid();
	w->visible = (style & WS_VISIBLE) != 0;
	w->showCmd = 1;
	w->rect = (RECT){ x, y, x + width, y + height };
	return FIRST_HANDLE + count++;
}

int EnumWindows(ENUMPROC proc, intptr_t lParam)
{
	for (int i = 0; i < count; i++)
		if (windows[i].parent == 0 && !proc(FIRST_HANDLE + i, lParam))
			break;
	return 1;
}

static int enumChildren(HWND parent, ENUMPROC proc, intptr_t lParam)
{
	for (int i = 0; i < count; i++)
		if (windows[i].parent == parent && (!proc(FIRST_HANDLE + i, lParam) || !enumChildren(FIRST_HANDLE + i, proc, lParam)))
			return 0;
	return 1;
}

int EnumChildWindows(HWND parent, ENUMPROC proc, intptr_t lParam)
{
	enumChildren(parent, proc, lParam);
	return 1;
}

HWND FindWindowEx(HWND parent, HWND after, const char *cls, const char *text)
{
	for (int i = after ? after - FIRST_HANDLE + 1 : 0; i < count; i++)
		if (windows[i].parent == parent && matches(cls, windows[i].cls) && matches(text, windows[i].text))
			return FIRST_HANDLE + i;
	return 0;
}

unsigned GetWindowThreadProcessId(HWND h, unsigned *pid)
{
	struct window *w = get(h);
	if (w == NULL)
		return 0;
	if (pid)
		*pid = w->pid;
	return w->pid;
}

int IsWindowVisible(HWND h)
{
	struct window *w = get(h);
	return w && w->visible;
}

/* SW_HIDE 0, SW_SHOWNORMAL 1, SW_SHOWMINIMIZED 2, SW_SHOWMAXIMIZED 3, SW_SHOW 5, SW_MINIMIZE 6, SW_RESTORE 9 */
int ShowWindow(HWND h, int cmd)
{
	struct window *w = get(h);
	if (w == NULL)
		return 0;
	int wasVisible = w->visible;
	w->visible = cmd != 0;
	if (cmd == 1 || cmd == 9)
		w->showCmd = 1;
	else if (cmd == 2 || cmd == 6)
		w->showCmd = 2;
	else if (cmd == 3)
		w->showCmd = 3;
	return wasVisible;
}

int SetWindowText(HWND h, const char *text)
{
	struct window *w = get(h);
	if (w == NULL)
		return 0;
	free(w->text);
	w->text = strdup(text ? text : "");
	return 1;
}

int GetWindowTextLength(HWND h)
{
	struct window *w = get(h);
	return w ? strlen(w->text) : 0;
}

int GetWindowText(HWND h, char *buffer, int size)
{
	struct window *w = get(h);
	if (w == NULL || size <= 0)
		return 0;
	int n = strlen(w->text);
	if (n > size - 1)
		n = size - 1;
	memcpy(buffer, w->text, n);
	buffer[n] = 0;
	return n;
}

int GetWindowPlacement(HWND h, WINDOWPLACEMENT *placement)
{
	struct window *w = get(h);
	if (w == NULL)
		return 0;
	placement->showCmd = w->showCmd;
	return 1;
}

int GetWindowRect(HWND h, RECT *rect)
{
	struct window *w = get(h);
	if (w == NULL)
		return 0;
	*rect = w->rect;
	return 1;
}

/* Walks the visible children of the dialog in creation order, and wraps. */
HWND GetNextDlgTabItem(HWND dlg, HWND ctl, int previous)
{
	int n = 0, at = -1;
	HWND items[MAX_WINDOWS];
	for (int i = 0; i < count; i++)
		if (windows[i].parent == dlg && windows[i].visible) {
			if (FIRST_HANDLE + i == ctl)
				at = n;
			items[n++] = FIRST_HANDLE + i;
		}
	if (n == 0)
		return 0;
	if (at < 0)
		return items[previous ? n - 1 : 0];
	return items[(at + (previous ? n - 1 : 1)) % n];
}

/* No control has the WS_GROUP style here: each is a group of its own. */
HWND GetNextDlgGroupItem(HWND dlg, HWND ctl, int previous)
{
	return ctl ? ctl : GetNextDlgTabItem(dlg, 0, previous);
}

/* Toggles the flash state, as FlashWindow(h, TRUE) does, and returns the state before. */
int FlashWindow(HWND h, int invert)
{
	struct window *w = get(h);
	if (w == NULL)
		return 0;
	int was = w->flashed;
	w->flashed = invert ? !w->flashed : 0;
	if (invert)
		w->flashCount++;
	return was;
}

int GetFlashCount(HWND h)
{
	struct window *w = get(h);
	return w ? w->flashCount : 0;
}

void *GetWindowDC(HWND h)
{
	struct window *w = get(h);
	if (w == NULL)
		return NULL;
	if (w->bitmap == NULL) {
		int width = w->rect.right - w->rect.left, height = w->rect.bottom - w->rect.top;
		GdipCreateBitmapFromScan0(width > 0 ? width : 1, height > 0 ? height : 1, 0, 0x26200A, NULL, &w->bitmap);
	}
	if (w->bitmap)
		GdipGetImageGraphicsContext(w->bitmap, &w->dc);
	return w->dc;
}

int ReleaseDC(HWND h, void *dc)
{
	struct window *w = get(h);
	if (w == NULL || dc == NULL || w->dc != dc)
		return 0;
	GdipDeleteGraphics(dc);
	w->dc = NULL;
	return 1;
}

/* gdi32's GetPixel: a COLORREF (0x00BBGGRR) of the window bitmap behind a DC not yet released. */
uint32_t GetPixel(void *dc, int x, int y)
{
	uint32_t argb;
	for (int i = 0; i < count; i++)
		if (dc && windows[i].dc == dc && GdipBitmapGetPixel(windows[i].bitmap, x, y, &argb) == 0)
			return (argb & 0xFF) << 16 | (argb & 0xFF00) | (argb >> 16 & 0xFF);
	return 0xFFFFFFFF;
}
