/* Shared by the stand-ins in this folder: UTF-16 (Windows wide strings) to and from UTF-8, and
 * the handle tags that tell the stand-ins' handles apart. */
#ifndef WSTR_H
#define WSTR_H
#include <stdint.h>
#include <stddef.h>

#define TAG_EVENT  0x45564e54u
#define TAG_KEY    0x4b455921u
#define TAG_DEVICE 0x44455643u

/* Converts up to n units (or to the terminator when n < 0) into out, always terminated. */
static size_t wstr_to_utf8(const uint16_t *w, long n, char *out, size_t cap)
{
    size_t o = 0;
    for (long i = 0; w && (n < 0 ? w[i] != 0 : i < n); i++) {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && (n < 0 || i + 1 < n) && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000) {
            c = 0x10000 + ((c - 0xD800) << 10) + (w[i + 1] - 0xDC00);
            i++;
        }
        char b[4];
        int k;
        if (c < 0x80) { b[0] = (char)c; k = 1; }
        else if (c < 0x800) { b[0] = (char)(0xC0 | (c >> 6)); b[1] = (char)(0x80 | (c & 0x3F)); k = 2; }
        else if (c < 0x10000) { b[0] = (char)(0xE0 | (c >> 12)); b[1] = (char)(0x80 | ((c >> 6) & 0x3F)); b[2] = (char)(0x80 | (c & 0x3F)); k = 3; }
        else { b[0] = (char)(0xF0 | (c >> 18)); b[1] = (char)(0x80 | ((c >> 12) & 0x3F)); b[2] = (char)(0x80 | ((c >> 6) & 0x3F)); b[3] = (char)(0x80 | (c & 0x3F)); k = 4; }
        if (o + k >= cap) break;
        for (int j = 0; j < k; j++) out[o++] = b[j];
    }
    if (cap) out[o] = 0;
    return o;
}

/* Converts UTF-8 into UTF-16 units, terminated; returns the units written without the terminator. */
static size_t utf8_to_wstr(const char *s, uint16_t *out, size_t cap)
{
    size_t o = 0;
    const unsigned char *p = (const unsigned char *)s;
    while (*p && o + 1 < cap) {
        uint32_t c;
        if (*p < 0x80) c = *p++;
        else if ((*p & 0xE0) == 0xC0 && p[1]) { c = ((p[0] & 0x1F) << 6) | (p[1] & 0x3F); p += 2; }
        else if ((*p & 0xF0) == 0xE0 && p[1] && p[2]) { c = ((p[0] & 0x0F) << 12) | ((p[1] & 0x3F) << 6) | (p[2] & 0x3F); p += 3; }
        else if (p[1] && p[2] && p[3]) { c = ((p[0] & 0x07) << 18) | ((p[1] & 0x3F) << 12) | ((p[2] & 0x3F) << 6) | (p[3] & 0x3F); p += 4; }
        else break;
        if (c >= 0x10000) {
            if (o + 2 >= cap) break;
            c -= 0x10000;
            out[o++] = (uint16_t)(0xD800 + (c >> 10));
            out[o++] = (uint16_t)(0xDC00 + (c & 0x3FF));
        } else {
            out[o++] = (uint16_t)c;
        }
    }
    if (cap) out[o] = 0;
    return o;
}
#endif
