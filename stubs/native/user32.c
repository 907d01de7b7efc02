/*
 * Stand-in for user32.dll / User32.dll (the Windows window and keyboard calls the program imports),
 * on X11 through Xlib and the DISPLAY the program runs on; written from the callers in MainForm
 * (GetWindowRect, SetWindowPos), KeyCodeToAscii (GetKeyboardState, ToAscii) and Dalvolio
 * (RegisterWindowMessage, PostMessage). Only these entry points are here.
 *
 * A Mono window handle is the X id of the control's client window; its parent is the control's
 * outer ("whole") window, which is what Windows calls the window rectangle and what is moved.
 * Window messages travel as described in win32msg.h.
 */
#include "common.h"
#include "win32msg.h"

#include <X11/XKBlib.h>
#include <X11/Xutil.h>
#include <X11/keysym.h>
#include <errno.h>
#include <pthread.h>
#include <stdint.h>
#include <string.h>

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Display *dpy;
static int x_failed;
static int (*previous_handler)(Display *, XErrorEvent *);

static int note_error(Display *d, XErrorEvent *e)
{
	(void)d; (void)e;
	x_failed = 1;
	return 0;
}

/* Takes the lock and opens the display once; X errors of our own requests are noted, not fatal. */
static Display *begin(void)
{
	pthread_mutex_lock(&lock);
	if (!dpy)
		dpy = XOpenDisplay(NULL);
	if (!dpy) {
		pthread_mutex_unlock(&lock);
		return NULL;
	}
	x_failed = 0;
	previous_handler = XSetErrorHandler(note_error);
	return dpy;
}

static int end(void)
{
	XSync(dpy, False);
	XSetErrorHandler(previous_handler);
	int ok = !x_failed;
	pthread_mutex_unlock(&lock);
	return ok;
}

/* The outer window behind a handle: its parent, unless the handle is itself a top-level window. */
static Window outer_window(Window w)
{
	Window root, parent, *children = NULL;
	unsigned int n;
	if (!XQueryTree(dpy, w, &root, &parent, &children, &n))
		return w;
	if (children)
		XFree(children);
	return parent && parent != root ? parent : w;
}

EXPORT int GetWindowRect(void *hWnd, int32_t *rect)
{
	if (!begin())
		return 0;
	Window w = outer_window((Window)(uintptr_t)hWnd), child;
	XWindowAttributes at;
	int x = 0, y = 0, ok = XGetWindowAttributes(dpy, w, &at)
		&& XTranslateCoordinates(dpy, w, at.root, 0, 0, &x, &y, &child);
	if (!end() || !ok)
		return 0;
	rect[0] = x;
	rect[1] = y;
	rect[2] = x + at.width;
	rect[3] = y + at.height;
	return 1;
}

#define SWP_NOSIZE 0x0001
#define SWP_NOMOVE 0x0002
#define SWP_NOZORDER 0x0004
#define SWP_SHOWWINDOW 0x0040
#define SWP_HIDEWINDOW 0x0080

/* x, y are screen coordinates for a top-level window and parent-client ones for a child, as the
 * outer window's own X position is. hWndInsertAfter: 1 (HWND_BOTTOM) lowers, anything else raises. */
EXPORT int SetWindowPos(void *hWnd, intptr_t hWndInsertAfter, int X, int Y, int cx, int cy, uint32_t uFlags)
{
	if (!begin())
		return 0;
	Window w = outer_window((Window)(uintptr_t)hWnd);
	if (!(uFlags & SWP_NOMOVE) && !(uFlags & SWP_NOSIZE) && cx > 0 && cy > 0)
		XMoveResizeWindow(dpy, w, X, Y, (unsigned)cx, (unsigned)cy);
	else if (!(uFlags & SWP_NOMOVE))
		XMoveWindow(dpy, w, X, Y);
	else if (!(uFlags & SWP_NOSIZE) && cx > 0 && cy > 0)
		XResizeWindow(dpy, w, (unsigned)cx, (unsigned)cy);
	if (!(uFlags & SWP_NOZORDER)) {
		if (hWndInsertAfter == 1)
			XLowerWindow(dpy, w);
		else
			XRaiseWindow(dpy, w);
	}
	if (uFlags & SWP_SHOWWINDOW)
		XMapWindow(dpy, w);
	else if (uFlags & SWP_HIDEWINDOW)
		XUnmapWindow(dpy, w);
	return end();
}

/* ---- keyboard ---- */

#define VK_SHIFT 0x10
#define VK_CONTROL 0x11
#define VK_MENU 0x12
#define VK_CAPITAL 0x14
#define VK_NUMLOCK 0x90
#define VK_SCROLL 0x91

/* The virtual-key code of an unshifted keysym, 0 if none. */
static int vk_of_keysym(KeySym k)
{
	if (k >= XK_a && k <= XK_z)
		return 'A' + (int)(k - XK_a);
	if (k >= XK_0 && k <= XK_9)
		return '0' + (int)(k - XK_0);
	if (k >= XK_KP_0 && k <= XK_KP_9)
		return 0x60 + (int)(k - XK_KP_0);
	if (k >= XK_F1 && k <= XK_F24)
		return 0x70 + (int)(k - XK_F1);
	switch (k) {
	case XK_BackSpace: return 0x08;
	case XK_Tab: case XK_ISO_Left_Tab: return 0x09;
	case XK_Return: case XK_KP_Enter: return 0x0D;
	case XK_Pause: return 0x13;
	case XK_Caps_Lock: return VK_CAPITAL;
	case XK_Escape: return 0x1B;
	case XK_space: return 0x20;
	case XK_Page_Up: case XK_KP_Page_Up: return 0x21;
	case XK_Page_Down: case XK_KP_Page_Down: return 0x22;
	case XK_End: case XK_KP_End: return 0x23;
	case XK_Home: case XK_KP_Home: return 0x24;
	case XK_Left: case XK_KP_Left: return 0x25;
	case XK_Up: case XK_KP_Up: return 0x26;
	case XK_Right: case XK_KP_Right: return 0x27;
	case XK_Down: case XK_KP_Down: return 0x28;
	case XK_KP_Begin: return 0x0C;
	case XK_Insert: case XK_KP_Insert: return 0x2D;
	case XK_Delete: case XK_KP_Delete: return 0x2E;
	case XK_Super_L: return 0x5B;
	case XK_Super_R: return 0x5C;
	case XK_Menu: return 0x5D;
	case XK_KP_Multiply: return 0x6A;
	case XK_KP_Add: return 0x6B;
	case XK_KP_Separator: return 0x6C;
	case XK_KP_Subtract: return 0x6D;
	case XK_KP_Decimal: return 0x6E;
	case XK_KP_Divide: return 0x6F;
	case XK_Num_Lock: return VK_NUMLOCK;
	case XK_Scroll_Lock: return VK_SCROLL;
	case XK_Shift_L: return 0xA0;
	case XK_Shift_R: return 0xA1;
	case XK_Control_L: return 0xA2;
	case XK_Control_R: return 0xA3;
	case XK_Alt_L: case XK_Meta_L: return 0xA4;
	case XK_Alt_R: case XK_Meta_R: case XK_ISO_Level3_Shift: return 0xA5;
	case XK_semicolon: return 0xBA;
	case XK_equal: return 0xBB;
	case XK_comma: return 0xBC;
	case XK_minus: return 0xBD;
	case XK_period: return 0xBE;
	case XK_slash: return 0xBF;
	case XK_grave: return 0xC0;
	case XK_bracketleft: return 0xDB;
	case XK_backslash: return 0xDC;
	case XK_bracketright: return 0xDD;
	case XK_apostrophe: return 0xDE;
	case XK_less: return 0xE2;
	}
	return 0;
}

/* The same punctuation keys by position (evdev key codes), for layouts with other symbols there. */
static int vk_of_position(int kc)
{
	switch (kc) {
	case 20: return 0xBD; case 21: return 0xBB; case 34: return 0xDB; case 35: return 0xDD;
	case 47: return 0xBA; case 48: return 0xDE; case 49: return 0xC0; case 51: return 0xDC;
	case 59: return 0xBC; case 60: return 0xBE; case 61: return 0xBF; case 94: return 0xE2;
	}
	return 0;
}

static unsigned int numlock_mask(void)
{
	return XkbKeysymToModifiers(dpy, XK_Num_Lock);
}

/* The virtual key of an X key code under the current group and Num Lock state. */
static int vk_of_keycode(int kc, int group, int numlock)
{
	KeySym k = XkbKeycodeToKeysym(dpy, (KeyCode)kc, group, 0);
	if (numlock && k >= XK_KP_Space && k <= XK_KP_Delete) {
		KeySym shifted = XkbKeycodeToKeysym(dpy, (KeyCode)kc, group, 1);
		if (shifted != NoSymbol)
			k = shifted;
	}
	int vk = vk_of_keysym(k);
	return vk ? vk : vk_of_position(kc);
}

/* Fills the caller's 256-entry table from the keys really held now: 0x80 for a key down, 0x01 for
 * Caps, Num and Scroll Lock when on. Entry 0xFF (no key) is not written, as one caller passes 255
 * bytes. */
EXPORT int GetKeyboardState(uint8_t *lpKeyState)
{
	if (!begin())
		return 0;
	char keys[32];
	XkbStateRec st;
	XQueryKeymap(dpy, keys);
	XkbGetState(dpy, XkbUseCoreKbd, &st);
	Window root, child;
	int rx, ry, wx, wy;
	unsigned int buttons = 0;
	XQueryPointer(dpy, DefaultRootWindow(dpy), &root, &child, &rx, &ry, &wx, &wy, &buttons);
	unsigned int num = numlock_mask();
	memset(lpKeyState, 0, 255);
	for (int kc = 8; kc < 256; kc++) {
		if (!(keys[kc / 8] & (1 << (kc % 8))))
			continue;
		int vk = vk_of_keycode(kc, st.group, num && (st.locked_mods & num));
		if (vk <= 0 || vk >= 0xFF)
			continue;
		lpKeyState[vk] |= 0x80;
		if (vk >= 0xA0 && vk <= 0xA5)
			lpKeyState[VK_SHIFT + (vk - 0xA0) / 2] |= 0x80;
	}
	if (buttons & Button1Mask) lpKeyState[0x01] |= 0x80;
	if (buttons & Button3Mask) lpKeyState[0x02] |= 0x80;
	if (buttons & Button2Mask) lpKeyState[0x04] |= 0x80;
	if (st.locked_mods & LockMask)
		lpKeyState[VK_CAPITAL] |= 0x01;
	if (num && (st.locked_mods & num))
		lpKeyState[VK_NUMLOCK] |= 0x01;
	unsigned int scroll = XkbKeysymToModifiers(dpy, XK_Scroll_Lock);
	if (scroll && (st.locked_mods & scroll))
		lpKeyState[VK_SCROLL] |= 0x01;
	return end();
}

/* The character of a keysym: Latin-1 and keypad keys, and the control keys Windows gives. */
static int char_of_keysym(KeySym k)
{
	if (k >= 0x20 && k <= 0x7E)
		return (int)k;
	if (k >= 0xA0 && k <= 0xFF)
		return (int)k;
	if (k >= XK_KP_0 && k <= XK_KP_9)
		return '0' + (int)(k - XK_KP_0);
	switch (k) {
	case XK_BackSpace: return 0x08;
	case XK_Tab: return 0x09;
	case XK_Return: case XK_KP_Enter: return 0x0D;
	case XK_Escape: return 0x1B;
	case XK_KP_Space: return ' ';
	case XK_KP_Multiply: return '*';
	case XK_KP_Add: return '+';
	case XK_KP_Separator: return ',';
	case XK_KP_Subtract: return '-';
	case XK_KP_Decimal: return '.';
	case XK_KP_Divide: return '/';
	case XK_KP_Equal: return '=';
	}
	return -1;
}

/* Translates the virtual key under the given key state (Shift, Caps Lock, Ctrl, AltGr) with the
 * current X keyboard layout. Writes one byte to lpChar and returns 1, or returns 0. The key is the
 * low byte of uVirtKey: Mono's KeyEventArgs.KeyValue also carries the modifier bits. */
EXPORT int ToAscii(uint32_t uVirtKey, uint32_t uScanCode, const uint8_t *lpKeyState, uint8_t *lpChar, uint32_t uFlags)
{
	(void)uScanCode; (void)uFlags;
	uVirtKey &= 0xFF;
	if (uVirtKey == 0 || uVirtKey == 0xFF || !begin())
		return 0;
	XkbStateRec st;
	XkbGetState(dpy, XkbUseCoreKbd, &st);
	unsigned int num = numlock_mask();
	int numlock = num && (st.locked_mods & num);
	int shift = lpKeyState[VK_SHIFT] & 0x80, caps = lpKeyState[VK_CAPITAL] & 0x01;
	int ctrl = lpKeyState[VK_CONTROL] & 0x80, alt = lpKeyState[VK_MENU] & 0x80;
	int altgr = ctrl && alt;
	int c = -1;
	for (int kc = 8; kc < 256 && c < 0; kc++) {
		if (vk_of_keycode(kc, st.group, numlock) != (int)uVirtKey)
			continue;
		int letter = uVirtKey >= 'A' && uVirtKey <= 'Z';
		int level = (shift ? 1 : 0) ^ (letter && caps ? 1 : 0);
		if (uVirtKey >= 0x60 && uVirtKey <= 0x69)
			level = 1;
		KeySym k = XkbKeycodeToKeysym(dpy, (KeyCode)kc, st.group, level + (altgr ? 2 : 0));
		if (k == NoSymbol && altgr)
			k = XkbKeycodeToKeysym(dpy, (KeyCode)kc, st.group, level);
		if (k == NoSymbol)
			k = XkbKeycodeToKeysym(dpy, (KeyCode)kc, st.group, 0);
		c = char_of_keysym(k);
		if (ctrl && !alt) {
			if (letter)
				c = (int)uVirtKey - 'A' + 1;
			else if (c == '[' || c == '\\' || c == ']')
				c = c - '[' + 0x1B;
			else if (c != 0x08 && c != 0x0D && c != 0x1B && c != ' ')
				c = -1;
		}
	}
	end();
	if (c < 0)
		return 0;
	*lpChar = (uint8_t)c;
	return 1;
}

/* ---- window messages ---- */

/* One id per name for every program on the display; 0 (errno set) when it cannot be had. */
EXPORT uint32_t RegisterWindowMessage(const char *lpString)
{
	if (!lpString || !*lpString) {
		errno = EINVAL;
		return 0;
	}
	if (!begin()) {
		errno = ENOTCONN;
		return 0;
	}
	unsigned int id = win32msg_register(dpy, lpString);
	if (!end() || !id) {
		errno = ERANGE;
		return 0;
	}
	errno = 0;
	return id;
}

static int has_wm_state(Window w, Atom wm_state)
{
	Atom type;
	int format;
	unsigned long n, after;
	unsigned char *data = NULL;
	int has = XGetWindowProperty(dpy, w, wm_state, 0, 0, False, AnyPropertyType, &type, &format, &n,
	                             &after, &data) == Success && type != None;
	if (data)
		XFree(data);
	return has;
}

static void send_message(Window w, Atom type, uint32_t hWnd, uint32_t Msg, uint32_t wParam, int64_t lParam)
{
	XEvent ev;
	memset(&ev, 0, sizeof ev);
	ev.xclient.type = ClientMessage;
	ev.xclient.window = w;
	ev.xclient.message_type = type;
	ev.xclient.format = 32;
	ev.xclient.data.l[0] = (long)hWnd;
	ev.xclient.data.l[1] = (long)Msg;
	ev.xclient.data.l[2] = (long)wParam;
	ev.xclient.data.l[3] = (long)(uint32_t)((uint64_t)lParam & 0xFFFFFFFFu);
	ev.xclient.data.l[4] = (long)(uint32_t)((uint64_t)lParam >> 32);
	XSendEvent(dpy, w, False, NoEventMask, &ev);
}

/* Posts the message to the window, or with HWND_BROADCAST (0xFFFF) to every top-level window: each
 * child of the root, or the client windows inside a window manager's frames. Returns non-zero when
 * sent. */
EXPORT int PostMessage(uint32_t hWnd, uint32_t Msg, uint32_t wParam, int64_t lParam)
{
	if (!begin()) {
		errno = ENOTCONN;
		return 0;
	}
	Atom type = XInternAtom(dpy, WIN32MSG_ATOM_NAME, False);
	if (hWnd != 0xFFFF) {
		send_message((Window)hWnd, type, hWnd, Msg, wParam, lParam);
	} else {
		Atom wm_state = XInternAtom(dpy, "WM_STATE", False);
		Window root, parent, *tops = NULL;
		unsigned int n = 0;
		XQueryTree(dpy, DefaultRootWindow(dpy), &root, &parent, &tops, &n);
		for (unsigned int i = 0; i < n; i++) {
			send_message(tops[i], type, hWnd, Msg, wParam, lParam);
			if (has_wm_state(tops[i], wm_state))
				continue;
			Window *kids = NULL;
			unsigned int m = 0;
			if (XQueryTree(dpy, tops[i], &root, &parent, &kids, &m)) {
				for (unsigned int j = 0; j < m; j++)
					if (has_wm_state(kids[j], wm_state))
						send_message(kids[j], type, hWnd, Msg, wParam, lParam);
			}
			if (kids)
				XFree(kids);
		}
		if (tops)
			XFree(tops);
	}
	int ok = end();
	errno = ok ? 0 : EIO;
	return ok;
}
