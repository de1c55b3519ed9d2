/* Stand-in helper, not part of the program: an LD_PRELOAD library for Mono's SerialPort on a
 * pseudo-terminal. A pty has no modem lines, so the kernel answers TIOCMGET, TIOCMSET, TIOCMBIS
 * and TIOCMBIC with ENOTTY and SerialPort.Open fails. Where the real call fails that way, this
 * library lets those four succeed (TIOCMGET reports no line set); every other call is untouched. */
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
    int ret;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...)) dlsym(RTLD_NEXT, "ioctl");
    ret = real_ioctl(fd, request, arg);
    if (ret == -1 && errno == ENOTTY
        && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET && arg)
            *(int *) arg = 0;
        errno = 0;
        return 0;
    }
    return ret;
}
