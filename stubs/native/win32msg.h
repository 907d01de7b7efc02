/*
 * Stand-in support (not a Windows header): how the user32 stand-in carries window messages over X11,
 * shared with the Dalvolio stand-in that receives them.
 *
 * RegisterWindowMessage(name) is 0xC000 + the X atom of the name, so every program on the display
 * gets the same id for the same name. PostMessage sends a ClientMessage of type
 * WIN32MSG_ATOM_NAME, format 32: l[0] the target HWND as given (0xFFFF for HWND_BROADCAST),
 * l[1] the message id, l[2] wParam, l[3] and l[4] the low and high 32 bits of lParam.
 */
#ifndef WELRETIX_WIN32MSG_H
#define WELRETIX_WIN32MSG_H

#include <X11/Xlib.h>

#define WIN32MSG_ATOM_NAME "_WELRETIX_WIN32_MESSAGE"
#define WIN32MSG_FIRST 0xC000u
#define WIN32MSG_LAST 0xFFFFu

static inline unsigned int win32msg_register(Display *dpy, const char *name)
{
	Atom a = XInternAtom(dpy, name, False);
	return (a != None && a <= WIN32MSG_LAST - WIN32MSG_FIRST) ? (unsigned int)(WIN32MSG_FIRST + a) : 0;
}

#endif
