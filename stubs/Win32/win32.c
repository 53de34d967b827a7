/*
 * Stand-in for the few Win32 entry points (User32.dll, Kernel32.dll) that Brume's own
 * P/Invokes call. Built with gcc into libbrumewin32.so and mapped for Mono by
 * Brume/Brume.dll.config (<dllmap>); the DllImport lines in Brume stay as they are.
 *
 * - QueryPerformanceCounter/Frequency: a monotonic nanosecond clock, counted from shortly
 *   before the first call so the engine's float milliseconds stay exact.
 * - SetWindowLong/GetWindowLong: remember the value per window and index.
 * - PeekMessage cannot see Mono's WinForms queue. Mono raises Application.Idle again and
 *   again while idle, so it answers "no message" once (one frame) and then "a message is
 *   waiting", which returns control to WinForms so keys and mouse are handled between frames.
 */
#include <stdint.h>
#include <time.h>

static int64_t start;

int QueryPerformanceCounter(int64_t *count)
{
	struct timespec ts;
	clock_gettime(CLOCK_MONOTONIC, &ts);
	if (!start)
		start = (int64_t)ts.tv_sec * 1000000000LL + ts.tv_nsec - 1000000000LL;
	*count = (int64_t)ts.tv_sec * 1000000000LL + ts.tv_nsec - start;
	return 1;
}

int QueryPerformanceFrequency(int64_t *frequency)
{
	*frequency = 1000000000LL;
	return 1;
}

#define MAX_WINDOWS 64
static struct { void *hwnd; int index; intptr_t value; } longs[MAX_WINDOWS];
static int nlongs;

static int find_long(void *hwnd, int index)
{
	int i;
	for (i = 0; i < nlongs; i++)
		if (longs[i].hwnd == hwnd && longs[i].index == index)
			return i;
	if (nlongs == MAX_WINDOWS)
		return -1;
	longs[nlongs].hwnd = hwnd;
	longs[nlongs].index = index;
	longs[nlongs].value = 0;
	return nlongs++;
}

intptr_t SetWindowLong(void *hwnd, int index, intptr_t value)
{
	int i = find_long(hwnd, index);
	intptr_t old;
	if (i < 0)
		return 0;
	old = longs[i].value;
	longs[i].value = value;
	return old;
}

intptr_t GetWindowLong(void *hwnd, int index)
{
	int i = find_long(hwnd, index);
	return i < 0 ? 0 : longs[i].value;
}

static int message_waiting;

int PeekMessage(void *msg, void *hwnd, unsigned min, unsigned max, unsigned flags)
{
	int waiting = message_waiting;
	message_waiting = !waiting;
	return waiting;
}
