/* Stand-in for USER32.DLL's FindWindow, which Linux lacks: looks on the X display for a window
 * whose title is lpWindowName (the class name is not looked at). Built into libuser32.so beside
 * BlogExpress.exe, whose .config maps USER32.DLL to it. */
#include <string.h>
#include <X11/Xlib.h>

/* A window of another program can go while it is looked at; that is no error here. */
static int IgnoreError(Display *display, XErrorEvent *error)
{
	return 0;
}

static Window FindTitle(Display *display, Window window, const char *title)
{
	Window root, parent, *children = NULL, found = 0;
	unsigned int count, i;
	char *name = NULL;

	if (XFetchName(display, window, &name) && name != NULL)
	{
		found = strcmp(name, title) == 0 ? window : 0;
		XFree(name);
		if (found)
			return found;
	}
	if (!XQueryTree(display, window, &root, &parent, &children, &count))
		return 0;
	for (i = 0; i < count && !found; i++)
		found = FindTitle(display, children[i], title);
	if (children != NULL)
		XFree(children);
	return found;
}

void *FindWindow(const char *lpClassName, const char *lpWindowName)
{
	Display *display = XOpenDisplay(NULL);
	Window found = 0;
	int (*handler)(Display *, XErrorEvent *);

	if (display == NULL)
		return NULL;
	handler = XSetErrorHandler(IgnoreError);
	if (lpWindowName != NULL)
		found = FindTitle(display, DefaultRootWindow(display), lpWindowName);
	XSync(display, False);
	XSetErrorHandler(handler);
	XCloseDisplay(display);
	return (void *) found;
}
