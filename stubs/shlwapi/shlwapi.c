/*
 * Stand-in for the one Windows API of shlwapi.dll that PackageData's NaturalSortStringComparer
 * calls: StrCmpLogicalW. Mono loads it as libshlwapi.so. Strings come as UTF-16 (CharSet.Unicode).
 * Runs of digits compare by their value, everything else without regard to case.
 */
#include <stdint.h>
#include <wctype.h>

static int is_digit(uint16_t c)
{
    return c >= '0' && c <= '9';
}

int StrCmpLogicalW(const uint16_t *x, const uint16_t *y)
{
    while (*x && *y) {
        if (is_digit(*x) && is_digit(*y)) {
            const uint16_t *xs, *ys;
            int xn, yn, i;
            while (*x == '0') x++;
            while (*y == '0') y++;
            for (xs = x; is_digit(*x); x++);
            for (ys = y; is_digit(*y); y++);
            xn = (int)(x - xs);
            yn = (int)(y - ys);
            if (xn != yn)
                return xn < yn ? -1 : 1;
            for (i = 0; i < xn; i++)
                if (xs[i] != ys[i])
                    return xs[i] < ys[i] ? -1 : 1;
        } else {
            wint_t a = towlower(*x), b = towlower(*y);
            if (a != b)
                return a < b ? -1 : 1;
            x++;
            y++;
        }
    }
    return *x ? 1 : (*y ? -1 : 0);
}
