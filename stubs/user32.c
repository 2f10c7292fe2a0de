/*
 * Stand-in for Windows' user32.dll, for running under Mono on Linux.
 *
 * WelreVanFrm draws its own border and hands edge resizing and title dragging to the window
 * manager through ReleaseCapture and SendMessage. On Windows user32 does that work; here there is
 * no Win32 window manager to hand it to, so these two functions only report the request on
 * standard error, which keeps the program running. Mono finds this library as
 * libuser32.dll.so in the program's folder.
 */
#include <stdio.h>
#include <stdint.h>

int ReleaseCapture(void)
{
	return 1;
}

intptr_t SendMessage(intptr_t hWnd, unsigned int msg, int wParam, int lParam)
{
	fprintf(stderr, "user32 stand-in: SendMessage(msg=%u, wParam=%d, lParam=%d)\n", msg, wParam, lParam);
	fflush(stderr);
	return 0;
}
