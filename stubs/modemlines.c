/* Part of the stand-in for the tool changer's cable (see toolchanger.sh), not of the program.
   A pseudo-terminal has no modem lines: Mono's SerialPort.Open sets DTR and RTS and fails there
   with "Inappropriate ioctl for device". Loaded with LD_PRELOAD, this keeps the modem lines of a
   pty in a plain variable and hands every other ioctl on. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int lines;

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real)(int, unsigned long, ...);
	va_list ap;
	va_start(ap, request);
	int *arg = va_arg(ap, int *);
	va_end(ap);
	if (!real)
		real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
	int r = real(fd, request, arg);
	if (r == -1 && errno == ENOTTY) {
		switch (request) {
		case TIOCMGET: *arg = lines; return 0;
		case TIOCMSET: lines = *arg; return 0;
		case TIOCMBIS: lines |= *arg; return 0;
		case TIOCMBIC: lines &= ~*arg; return 0;
		}
	}
	return r;
}
