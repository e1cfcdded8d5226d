/*
 * Stands in for serial_comm.dll, the native serial-port library that Rawdata.cs (and through it
 * Cookdata.CalReport) calls by DllImport; that library can't be had. It holds only the six functions
 * called there: cdecl, ANSI strings, BOOL results, one port at a time, 8 data bits, no parity, one
 * stop bit, over the Windows serial API. Every read waits at most READ_WAIT ms for its first byte;
 * read_block and read_line_withtoken give up once LINE_WAIT ms pass with no byte. Callers' buffers
 * hold BUF_SIZE bytes. Built with mingw-w64: i686-w64-mingw32-gcc -shared -O2 -o serial_comm.dll serial_comm.c
 */
#include <windows.h>
#include <string.h>

#define EXPORT __declspec(dllexport)
#define BUF_SIZE 1024
#define READ_WAIT 200
#define LINE_WAIT 5000

static HANDLE port = INVALID_HANDLE_VALUE;

static DWORD read_some(unsigned char *p, DWORD n)
{
	DWORD got = 0;
	if (!ReadFile(port, p, n, &got, NULL))
		return 0;
	return got;
}

EXPORT BOOL __cdecl PortClose(void)
{
	BOOL ok = port != INVALID_HANDLE_VALUE && CloseHandle(port);
	port = INVALID_HANDLE_VALUE;
	return ok;
}

/* Opening a port closes the one opened before, since the library holds one. */
EXPORT BOOL __cdecl PortOpen(const char *szportname, int baudrate)
{
	DCB dcb;
	COMMTIMEOUTS to = { MAXDWORD, MAXDWORD, READ_WAIT, 0, LINE_WAIT };

	PortClose();
	port = CreateFileA(szportname, GENERIC_READ | GENERIC_WRITE, 0, NULL, OPEN_EXISTING, 0, NULL);
	if (port == INVALID_HANDLE_VALUE)
		return FALSE;
	memset(&dcb, 0, sizeof dcb);
	dcb.DCBlength = sizeof dcb;
	if (!GetCommState(port, &dcb)) {
		PortClose();
		return FALSE;
	}
	dcb.BaudRate = baudrate;
	dcb.fBinary = TRUE;
	dcb.ByteSize = 8;
	dcb.Parity = NOPARITY;
	dcb.StopBits = ONESTOPBIT;
	if (!SetCommState(port, &dcb) || !SetCommTimeouts(port, &to)) {
		PortClose();
		return FALSE;
	}
	return TRUE;
}

/* Reads exactly size bytes unless the line goes quiet; returns the count read. */
EXPORT int __cdecl read_block(unsigned char *buf, int size)
{
	int got = 0;
	DWORD quiet = GetTickCount();
	while (got < size && GetTickCount() - quiet < LINE_WAIT) {
		DWORD n = read_some(buf + got, size - got);
		if (n) {
			got += n;
			quiet = GetTickCount();
		}
	}
	return got;
}

EXPORT int __cdecl write_block(const unsigned char *buf, int size)
{
	DWORD done = 0;
	if (!WriteFile(port, buf, size, &done, NULL))
		return 0;
	return done;
}

/* Reads lines (ending '\n'), dropping those without tok, until one has it: returns that line's
 * length in buf, or 0 if none came. Reads byte by byte so raw data after the line stays unread. */
EXPORT int __cdecl read_line_withtoken(unsigned char *buf, const char *tok)
{
	int len = 0;
	DWORD quiet = GetTickCount();
	while (GetTickCount() - quiet < LINE_WAIT) {
		if (!read_some(buf + len, 1))
			continue;
		quiet = GetTickCount();
		if (buf[len++] != '\n' && len < BUF_SIZE - 1)
			continue;
		buf[len] = 0;
		if (strstr((const char *)buf, tok))
			return len;
		len = 0;
	}
	return 0;
}

/* One read of what has arrived; TRUE if it got any bytes. */
EXPORT BOOL __cdecl PortRead(unsigned char *buf)
{
	return read_some(buf, BUF_SIZE) > 0;
}
