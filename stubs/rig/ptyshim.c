/* Part of the serial-line stand-in: Mono's SerialPort.Open asks for the modem lines
   (ioctl TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC), which a pseudo-terminal refuses with ENOTTY.
   Loaded with LD_PRELOAD, this turns that refusal into success so the rig stand-in's pty opens.
   Build: gcc -shared -fPIC -o ptyshim.so ptyshim.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real_ioctl)(int, unsigned long, ...);
	va_list ap;
	void *arg;
	int rc;

	va_start(ap, request);
	arg = va_arg(ap, void *);
	va_end(ap);
	if (!real_ioctl)
		real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
	rc = real_ioctl(fd, request, arg);
	if (rc == -1 && errno == ENOTTY && (request == TIOCMGET || request == TIOCMSET
		|| request == TIOCMBIS || request == TIOCMBIC))
	{
		if (request == TIOCMGET)
			*(int *)arg = 0;
		return 0;
	}
	return rc;
}
