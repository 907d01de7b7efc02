/*
 * Stand-in for the Dalvolio estimating program (a host that is not rebuilt), only as far as it
 * receives the measurements WelreTix sends it (Classes/Dalvolio.cs): it opens a small top-level X
 * window, registers "Dalvolio Digi Length" and "Dalvolio Digi Count" as the user32 stand-in does
 * (../native/win32msg.h), and prints each value and unit it receives, one line each:
 *   length <value> unit <code> = <amount> <unit name>
 *   count <value> unit <code>
 * wParam is the value, lParam the unit code: 4 metres (value in hundredths), 2 feet (thousandths),
 * 3 inches, 1 millimetres / centimetres. It prints "ready" once it listens; it ends when its
 * window is closed, on SIGTERM/SIGINT, or after -n N messages.
 */
#include "../native/win32msg.h"

#include <X11/Xutil.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static void print_length(unsigned long value, unsigned long unit)
{
	printf("length %lu unit %lu", value, unit);
	switch (unit) {
	case 4: printf(" = %.2f m\n", value / 100.0); break;
	case 2: printf(" = %.3f ft\n", value / 1000.0); break;
	case 3: printf(" = %lu in\n", value); break;
	case 1: printf(" = %lu mm\n", value); break;
	default: printf(" = %lu (unknown unit)\n", value); break;
	}
}

int main(int argc, char **argv)
{
	long limit = argc > 2 && strcmp(argv[1], "-n") == 0 ? atol(argv[2]) : -1;
	Display *dpy = XOpenDisplay(NULL);
	if (!dpy) {
		fprintf(stderr, "dalvolio-receiver: cannot open the display\n");
		return 1;
	}
	signal(SIGTERM, SIG_DFL);
	Window w = XCreateSimpleWindow(dpy, DefaultRootWindow(dpy), 0, 0, 240, 40, 0, 0, 0xFFFFFF);
	XStoreName(dpy, w, "Dalvolio (stand-in)");
	Atom del = XInternAtom(dpy, "WM_DELETE_WINDOW", False);
	XSetWMProtocols(dpy, w, &del, 1);
	XMapWindow(dpy, w);
	Atom type = XInternAtom(dpy, WIN32MSG_ATOM_NAME, False);
	unsigned int length = win32msg_register(dpy, "Dalvolio Digi Length");
	unsigned int count = win32msg_register(dpy, "Dalvolio Digi Count");
	XSync(dpy, False);
	printf("ready\n");
	fflush(stdout);

	for (long received = 0; limit < 0 || received < limit;) {
		XEvent ev;
		XNextEvent(dpy, &ev);
		if (ev.type != ClientMessage)
			continue;
		if ((Atom)ev.xclient.data.l[0] == del && ev.xclient.message_type != type)
			break;
		if (ev.xclient.message_type != type)
			continue;
		unsigned long msg = (unsigned long)ev.xclient.data.l[1] & 0xFFFFFFFFu;
		unsigned long value = (unsigned long)ev.xclient.data.l[2] & 0xFFFFFFFFu;
		unsigned long unit = ((unsigned long)ev.xclient.data.l[3] & 0xFFFFFFFFu)
			| (((unsigned long)ev.xclient.data.l[4] & 0xFFFFFFFFu) << 32);
		if (msg == length)
			print_length(value, unit);
		else if (msg == count)
			printf("count %lu unit %lu\n", value, unit);
		else
			continue;
		fflush(stdout);
		received++;
	}
	XCloseDisplay(dpy);
	return 0;
}
