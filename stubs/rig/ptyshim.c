/* Part of the serial-line stand-in: Mono's SerialPort.Open asks for the modem lines
   (ioctl TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC), which a pseudo-terminal refuses with ENOTTY,
   and sets parity, which a pseudo-terminal drops (glibc's tcsetattr then reports EINVAL once
   the pty has been opened before). Loaded with LD_PRELOAD, this turns both refusals into
   success so the rig stand-in's pty opens, every time.
   Build: gcc -shared -fPIC -o ptyshim.so ptyshim.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <termios.h>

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

int tcsetattr(int fd, int action, const struct termios *t)
{
	static int (*real_tcsetattr)(int, int, const struct termios *);
	struct termios now;

	if (!real_tcsetattr)
		real_tcsetattr = (int (*)(int, int, const struct termios *))dlsym(RTLD_NEXT, "tcsetattr");
	if (real_tcsetattr(fd, action, t) == 0)
		return 0;
	/* Success when all but the parity bit took effect. */
	if (errno == EINVAL && tcgetattr(fd, &now) == 0 && (now.c_cflag | PARENB) == (t->c_cflag | PARENB))
		return 0;
	return -1;
}
