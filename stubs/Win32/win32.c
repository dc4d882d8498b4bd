/*
 * Win32 stand-in for Mono: the Windows DLL entry points the program P/Invokes (user32,
 * kernel32, gdi32, shell32, imm32, ole32, netapi32, wtsapi32), answered as Windows answers on a machine
 * with nothing else to do. Mono has no such DLLs; Zenmevio.exe.config maps each DLL name to
 * this library (libzenwin32.so, built by Win32.targets into the program's folder).
 *
 * Mono's Windows Forms draws and manages its own windows; this library owns none of them. So:
 * showing, moving and placing a window are done on its Control (Control.FromHandle) through
 * Mono's embedding API, the runtime being this same process; other calls that change a window
 * (style, redraw) succeed and leave it to Mono; queries
 * of a window's geometry or DC fail as for a window Windows doesn't know, and the
 * callers take their no-window branch; the desktop window, the screen, the cursor, memory and
 * disk space are this machine's. Window messages registered by name get distinct ids from
 * 0xC000 up, as Windows gives them. Nothing here catches the program's own errors.
 *
 * Strings: functions Windows exports as ...A/...W are exported so, and Mono picks the one
 * that matches the import's CharSet (A: UTF-8 on Mono, W: UTF-16).
 */
#include <dlfcn.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/statvfs.h>
#include <sys/sysinfo.h>
#include <time.h>
#include <unistd.h>

typedef int BOOL;
typedef void *HANDLE;
typedef uint16_t WCHAR;
typedef struct { int left, top, right, bottom; } RECT;
typedef struct { int x, y; } POINT;

#define EXPORT __attribute__((visibility("default")))
#define TRUE 1
#define FALSE 0

/* ---- this machine: the X screen and pointer, through libX11 loaded on first use ---- */

static int screen_w = 1024, screen_h = 768, screen_known;
static void *x_display;
static void *(*x_open)(const char *);
static int (*x_default_screen)(void *);
static int (*x_display_width)(void *, int);
static int (*x_display_height)(void *, int);
static unsigned long (*x_root_window)(void *, int);
static int (*x_query_pointer)(void *, unsigned long, unsigned long *, unsigned long *, int *, int *, int *, int *, unsigned int *);

static void *display(void)
{
    static int tried;
    if (!tried) {
        tried = 1;
        void *x11 = dlopen("libX11.so.6", RTLD_LAZY);
        if (x11) {
            x_open = dlsym(x11, "XOpenDisplay");
            x_default_screen = dlsym(x11, "XDefaultScreen");
            x_display_width = dlsym(x11, "XDisplayWidth");
            x_display_height = dlsym(x11, "XDisplayHeight");
            x_root_window = dlsym(x11, "XRootWindow");
            x_query_pointer = dlsym(x11, "XQueryPointer");
            if (x_open && x_default_screen && x_display_width && x_display_height && x_root_window && x_query_pointer)
                x_display = x_open(NULL);
        }
    }
    return x_display;
}

static void screen_size(void)
{
    if (screen_known)
        return;
    void *d = display();
    if (d) {
        int s = x_default_screen(d);
        screen_w = x_display_width(d, s);
        screen_h = x_display_height(d, s);
    }
    screen_known = 1;
}

/* ---- user32: the desktop, the screen, input ---- */

#define DESKTOP_WINDOW ((HANDLE)0x10010)

EXPORT HANDLE GetDesktopWindow(void) { return DESKTOP_WINDOW; }
EXPORT HANDLE GetActiveWindow(void) { return NULL; }
EXPORT HANDLE GetParent(HANDLE hwnd) { return NULL; }
EXPORT HANDLE GetAncestor(HANDLE hwnd, unsigned int flags) { return NULL; }

EXPORT BOOL GetWindowRect(HANDLE hwnd, RECT *rect)
{
    memset(rect, 0, sizeof *rect);
    if (hwnd != DESKTOP_WINDOW)
        return FALSE;
    screen_size();
    rect->right = screen_w;
    rect->bottom = screen_h;
    return TRUE;
}

EXPORT BOOL GetClientRect(HANDLE hwnd, RECT *rect) { return GetWindowRect(hwnd, rect); }

EXPORT BOOL ScreenToClient(HANDLE hwnd, POINT *pt) { return hwnd == DESKTOP_WINDOW; }

typedef struct { unsigned int length, flags, showCmd; POINT ptMin, ptMax; RECT rcNormal; } WINDOWPLACEMENT;
EXPORT BOOL GetWindowPlacement(HANDLE hwnd, WINDOWPLACEMENT *wp) { return FALSE; }

EXPORT BOOL IsWindowVisible(HANDLE hwnd) { return FALSE; }

#define SM_CXSCREEN 0
#define SM_CYSCREEN 1
#define SM_CXVSCROLL 2
#define SM_CYHSCROLL 3
#define SM_CXHTHUMB 10
#define SM_CYVSCROLL 20
#define SM_CXHSCROLL 21

EXPORT int GetSystemMetrics(int index)
{
    switch (index) {
    case SM_CXSCREEN: screen_size(); return screen_w;
    case SM_CYSCREEN: screen_size(); return screen_h;
    case SM_CXVSCROLL: case SM_CYHSCROLL: case SM_CXHTHUMB: case SM_CYVSCROLL: case SM_CXHSCROLL:
        return 17;
    default:
        return 0;
    }
}

#define SPI_GETWORKAREA 0x0030
#define SPI_GETSCREENSAVERRUNNING 0x0072

/* One export serves both the IntPtr and the ref uint forms: both pass a pointer. */
EXPORT BOOL SystemParametersInfo(unsigned int action, unsigned int param, void *pv, unsigned int winIni)
{
    switch (action) {
    case SPI_GETWORKAREA:  /* the whole screen: no task bar */
        screen_size();
        ((RECT *)pv)->left = 0;
        ((RECT *)pv)->top = 0;
        ((RECT *)pv)->right = screen_w;
        ((RECT *)pv)->bottom = screen_h;
        return TRUE;
    case SPI_GETSCREENSAVERRUNNING:
        *(BOOL *)pv = FALSE;
        return TRUE;
    default:
        return FALSE;
    }
}

EXPORT BOOL GetCursorPos(POINT *pt)
{
    void *d = display();
    unsigned long root, child;
    int wx, wy;
    unsigned int mask;
    pt->x = pt->y = 0;
    if (d)
        x_query_pointer(d, x_root_window(d, x_default_screen(d)), &root, &child, &pt->x, &pt->y, &wx, &wy, &mask);
    return TRUE;
}

EXPORT short GetKeyState(int virtKey) { return 0; }  /* no key is down, no toggle is on */

/* Hot keys: no other program holds any, so each registration succeeds. */
EXPORT BOOL RegisterHotKey(HANDLE hwnd, int id, unsigned int modifiers, unsigned int vk) { return TRUE; }
EXPORT BOOL UnregisterHotKey(HANDLE hwnd, int id) { return TRUE; }

/* ---- user32: messages ---- */

#define MAX_REGISTERED 256
static WCHAR *registered[MAX_REGISTERED];
static int registered_count;

static int wcs_equal_nocase(const WCHAR *a, const WCHAR *b)
{
    for (; *a && *b; a++, b++) {
        WCHAR ca = *a >= 'a' && *a <= 'z' ? *a - 32 : *a, cb = *b >= 'a' && *b <= 'z' ? *b - 32 : *b;
        if (ca != cb)
            return 0;
    }
    return *a == *b;
}

/* The same name (case aside) gives the same id, each new name the next id from 0xC000. */
EXPORT unsigned int RegisterWindowMessageW(const WCHAR *name)
{
    int i;
    size_t n = 0;
    if (!name || !*name)
        return 0;
    for (i = 0; i < registered_count; i++)
        if (wcs_equal_nocase(registered[i], name))
            return 0xC000 + i;
    if (registered_count == MAX_REGISTERED)
        return 0;
    while (name[n])
        n++;
    registered[registered_count] = malloc((n + 1) * sizeof(WCHAR));
    memcpy(registered[registered_count], name, (n + 1) * sizeof(WCHAR));
    return 0xC000 + registered_count++;
}

/* Mono delivers its windows' messages itself; the queue this library keeps stays empty. */
EXPORT intptr_t SendMessage(HANDLE hwnd, int msg, intptr_t wParam, intptr_t lParam) { return 0; }
EXPORT BOOL PostMessage(HANDLE hwnd, int msg, intptr_t wParam, intptr_t lParam) { return TRUE; }
EXPORT BOOL PeekMessage(void *msg, HANDLE hwnd, unsigned int min, unsigned int max, unsigned int remove) { return FALSE; }
/* Reached only after PeekMessage has found a message, which never happens: answers WM_QUIT. */
EXPORT BOOL GetMessage(void *msg, HANDLE hwnd, unsigned int min, unsigned int max) { return FALSE; }
EXPORT BOOL TranslateMessage(const void *msg) { return FALSE; }
EXPORT intptr_t DispatchMessage(const void *msg) { return 0; }
EXPORT intptr_t DefWindowProc(HANDLE hwnd, int msg, intptr_t wParam, intptr_t lParam) { return 0; }
EXPORT intptr_t CallWindowProc(void *prev, HANDLE hwnd, int msg, intptr_t wParam, intptr_t lParam) { return 0; }

/* Thread windows: Mono's are not Win32 windows, so there are none to enumerate. */
typedef BOOL (*EnumThreadProc)(HANDLE, intptr_t);
EXPORT BOOL EnumThreadWindows(int threadId, EnumThreadProc proc, intptr_t lParam) { return TRUE; }
EXPORT unsigned int GetClassNameA(HANDLE hwnd, char *name, int max) { if (max > 0) name[0] = 0; return 0; }

/* ---- user32: show, move and place a window: done on its Control, in Mono ---- */

/* Mono's embedding API, found in this process on first use; its objects and classes as plain
   pointers. Calls run in the caller's application domain, which holds its Windows Forms state. */
static void *(*mono_current_domain)(void), *(*mono_attach_coop)(void *, void **), *(*mono_loaded_image)(const char *);
static void (*mono_detach_coop)(void *, void **);
static void *(*mono_class_named)(void *, const char *, const char *), *(*mono_method_named)(void *, const char *, int);
static void *(*mono_invoke)(void *, void *, void **, void **), *(*mono_class_of)(void *), *(*mono_unbox)(void *);
static int (*mono_subclass)(void *, void *, int);
static void *control_class, *form_class, *xplatui_class;

static int winforms(void)
{
    static int tried;
    if (!tried) {
        tried = 1;
        mono_current_domain = dlsym(RTLD_DEFAULT, "mono_domain_get");
        mono_attach_coop = dlsym(RTLD_DEFAULT, "mono_threads_attach_coop");
        mono_detach_coop = dlsym(RTLD_DEFAULT, "mono_threads_detach_coop");
        mono_loaded_image = dlsym(RTLD_DEFAULT, "mono_image_loaded");
        mono_class_named = dlsym(RTLD_DEFAULT, "mono_class_from_name");
        mono_method_named = dlsym(RTLD_DEFAULT, "mono_class_get_method_from_name");
        mono_invoke = dlsym(RTLD_DEFAULT, "mono_runtime_invoke");
        mono_class_of = dlsym(RTLD_DEFAULT, "mono_object_get_class");
        mono_subclass = dlsym(RTLD_DEFAULT, "mono_class_is_subclass_of");
        mono_unbox = dlsym(RTLD_DEFAULT, "mono_object_unbox");
        void *image = mono_current_domain && mono_attach_coop && mono_detach_coop && mono_loaded_image && mono_class_named
            && mono_method_named && mono_invoke && mono_class_of && mono_subclass && mono_unbox
            ? mono_loaded_image("System.Windows.Forms") : NULL;
        if (image) {
            form_class = mono_class_named(image, "System.Windows.Forms", "Form");
            xplatui_class = mono_class_named(image, "System.Windows.Forms", "XplatUI");
            control_class = mono_class_named(image, "System.Windows.Forms", "Control");
        }
    }
    return control_class && form_class && xplatui_class;
}

/* Calls a method of a Windows Forms class (obj NULL: a static one); an exception it throws is dropped, as
   Windows would not raise it into the caller. Returns the boxed result, NULL for none. */
static void *call(void *klass, void *obj, const char *name, int argc, void **args)
{
    void *exc = NULL, *method = mono_method_named(klass, name, argc);
    void *result = method ? mono_invoke(method, obj, args, &exc) : NULL;
    return exc ? NULL : result;
}

static void *control_of(HANDLE hwnd) { return call(control_class, NULL, "FromHandle", 1, (void *[]){ &hwnd }); }

static HANDLE handle_of(void *boxed) { return boxed ? *(HANDLE *)mono_unbox(boxed) : NULL; }

static int is_form(void *control) { return mono_subclass(mono_class_of(control), form_class, 0); }

static void set_flag(void *control, void *klass, const char *setter, int value)
{
    uint8_t b = value != 0;
    call(klass, control, setter, 1, (void *[]){ &b });
}

/* The top-level window holding Mono's keyboard focus: without a window manager Mono knows no
   other active window. A field read (XplatUI.GetFocus), so any thread may ask, as the presence
   sensors do from their timer. */
EXPORT HANDLE GetForegroundWindow(void)
{
    void *dummy, *cookie, *focused, *top;
    HANDLE hwnd;
    if (!winforms())
        return NULL;
    cookie = mono_attach_coop(mono_current_domain(), &dummy);
    focused = control_of(handle_of(call(xplatui_class, NULL, "GetFocus", 0, NULL)));
    top = focused ? call(control_class, focused, "get_TopLevelControl", 0, NULL) : NULL;
    hwnd = top ? handle_of(call(control_class, top, "get_Handle", 0, NULL)) : NULL;
    mono_detach_coop(cookie, &dummy);
    return hwnd;
}

#define SW_HIDE 0
#define SW_SHOWNORMAL 1
#define SW_SHOWMINIMIZED 2
#define SW_SHOWMAXIMIZED 3
#define SW_SHOW 5
#define SW_MINIMIZE 6
#define SW_SHOWMINNOACTIVE 7
#define SW_RESTORE 9

/* Returns whether the window was visible before, as Windows does. */
EXPORT BOOL ShowWindow(HANDLE hwnd, int cmd)
{
    void *dummy, *cookie, *control;
    BOOL was = FALSE;
    if (!winforms())
        return FALSE;
    cookie = mono_attach_coop(mono_current_domain(), &dummy);
    control = control_of(hwnd);
    if (control) {
        void *visible = call(control_class, control, "get_Visible", 0, NULL);
        was = visible && *(uint8_t *)mono_unbox(visible);
        if (is_form(control)) {
            /* FormWindowState: Normal 0, Minimized 1, Maximized 2 */
            int state = cmd == SW_SHOWMINIMIZED || cmd == SW_MINIMIZE || cmd == SW_SHOWMINNOACTIVE ? 1
                      : cmd == SW_SHOWMAXIMIZED ? 2 : cmd == SW_SHOWNORMAL || cmd == SW_RESTORE ? 0 : -1;
            if (state >= 0)
                call(form_class, control, "set_WindowState", 1, (void *[]){ &state });
        }
        set_flag(control, control_class, "set_Visible", cmd != SW_HIDE);
        if (is_form(control) && (cmd == SW_SHOWNORMAL || cmd == SW_SHOWMAXIMIZED || cmd == SW_SHOW || cmd == SW_RESTORE))
            call(form_class, control, "Activate", 0, NULL);
    }
    mono_detach_coop(cookie, &dummy);
    return was;
}

#define SWP_NOSIZE 0x0001
#define SWP_NOMOVE 0x0002
#define SWP_NOZORDER 0x0004
#define SWP_SHOWWINDOW 0x0040
#define SWP_HIDEWINDOW 0x0080
#define HWND_TOP 0
#define HWND_BOTTOM 1
#define HWND_TOPMOST -1
#define HWND_NOTOPMOST -2

/* Control.SetBounds with BoundsSpecified (X 1, Y 2, Width 4, Height 8); FALSE for an unknown window. */
EXPORT BOOL SetWindowPos(HANDLE hwnd, HANDLE after, int x, int y, int cx, int cy, unsigned int flags)
{
    void *dummy, *cookie, *control;
    int specified = (flags & SWP_NOMOVE ? 0 : 1 | 2) | (flags & SWP_NOSIZE ? 0 : 4 | 8);
    int insert_after = (int)(intptr_t)after;  /* the callers pass it as a 32-bit int or an IntPtr */
    if (!winforms())
        return FALSE;
    cookie = mono_attach_coop(mono_current_domain(), &dummy);
    control = control_of(hwnd);
    if (control) {
        if (specified)
            call(control_class, control, "SetBounds", 5, (void *[]){ &x, &y, &cx, &cy, &specified });
        if (!(flags & SWP_NOZORDER)) {
            if ((insert_after == HWND_TOPMOST || insert_after == HWND_NOTOPMOST) && is_form(control))
                set_flag(control, form_class, "set_TopMost", insert_after == HWND_TOPMOST);
            else if (insert_after == HWND_TOP)
                call(control_class, control, "BringToFront", 0, NULL);
            else if (insert_after == HWND_BOTTOM)
                call(control_class, control, "SendToBack", 0, NULL);
        }
        if (flags & (SWP_SHOWWINDOW | SWP_HIDEWINDOW))
            set_flag(control, control_class, "set_Visible", flags & SWP_SHOWWINDOW);
    }
    mono_detach_coop(cookie, &dummy);
    return control != NULL;
}

EXPORT BOOL MoveWindow(HANDLE hwnd, int x, int y, int w, int h, BOOL repaint)
{
    return SetWindowPos(hwnd, NULL, x, y, w, h, SWP_NOZORDER);
}

/* ---- user32: other changes to a window, left to Mono ---- */

EXPORT BOOL UpdateWindow(HANDLE hwnd) { return TRUE; }
EXPORT int LockWindowUpdate(HANDLE hwnd) { return TRUE; }
EXPORT BOOL FlashWindow(int hwnd, int invert) { return FALSE; }  /* "was not active" */
EXPORT BOOL DestroyWindow(HANDLE hwnd) { return TRUE; }
EXPORT BOOL DestroyIcon(HANDLE icon) { return TRUE; }
/* Styles and window procedures: the previous value is 0, the new one is not kept. */
EXPORT intptr_t GetWindowLong(HANDLE hwnd, int index) { return 0; }
EXPORT intptr_t SetWindowLong(HANDLE hwnd, int index, intptr_t value) { return 0; }

/* Scroll bars: Mono's controls draw their own; their native bar has no range. */
typedef struct { unsigned int cbSize, fMask; int nMin, nMax; unsigned int nPage; int nPos, nTrackPos; } SCROLLINFO;
EXPORT BOOL GetScrollInfo(HANDLE hwnd, int bar, SCROLLINFO *si) { return FALSE; }
EXPORT int SetScrollInfo(HANDLE hwnd, int bar, SCROLLINFO *si, BOOL redraw) { return 0; }
EXPORT int SetScrollPos(HANDLE hwnd, int bar, int pos, BOOL redraw) { return 0; }
EXPORT BOOL ShowScrollBar(HANDLE hwnd, int bar, BOOL show) { return TRUE; }
EXPORT BOOL GetComboBoxInfo(HANDLE hwnd, void *info) { return FALSE; }

/* DCs of a window Windows doesn't know: none. */
EXPORT HANDLE GetWindowDC(HANDLE hwnd) { return NULL; }
EXPORT int ReleaseDC(HANDLE hwnd, HANDLE dc) { return 0; }

/* ---- gdi32 ---- */

EXPORT BOOL BitBlt(HANDLE dst, int x, int y, int w, int h, HANDLE src, int sx, int sy, int rop) { return FALSE; }

/* ---- imm32: no input method is active ---- */

EXPORT HANDLE ImmGetContext(HANDLE hwnd) { return NULL; }
EXPORT int ImmGetCompositionStringA(HANDLE imc, int index, char *buf, int len) { return 0; }
EXPORT BOOL ImmReleaseContext(HANDLE hwnd, HANDLE imc) { return TRUE; }

/* ---- kernel32 ---- */

typedef struct { uint32_t dwLength, dwMemoryLoad, dwTotalPhys, dwAvailPhys, dwTotalPageFile, dwAvailPageFile, dwTotalVirtual, dwAvailVirtual; } MEMORYSTATUS;

static uint32_t cap32(unsigned long long v) { return v > 0xFFFFFFFFull ? 0xFFFFFFFFu : (uint32_t)v; }

/* This machine's memory; as on Windows, sizes past 4 GB read as 4 GB - 1. */
EXPORT void GlobalMemoryStatus(MEMORYSTATUS *ms)
{
    struct sysinfo si;
    if (sysinfo(&si) != 0)
        return;
    unsigned long long unit = si.mem_unit ? si.mem_unit : 1, total = si.totalram * unit, avail = si.freeram * unit;
    ms->dwLength = sizeof *ms;
    ms->dwMemoryLoad = total ? (uint32_t)(100 - avail * 100 / total) : 0;
    ms->dwTotalPhys = cap32(total);
    ms->dwAvailPhys = cap32(avail);
    ms->dwTotalPageFile = cap32(total + si.totalswap * unit);
    ms->dwAvailPageFile = cap32(avail + si.freeswap * unit);
    ms->dwTotalVirtual = 0x7FFE0000u;
    ms->dwAvailVirtual = 0x7FFE0000u;
}

/* The disk holding the directory (the current one for NULL); FALSE where there is none. */
EXPORT BOOL GetDiskFreeSpaceExA(const char *dir, uint64_t *freeToCaller, uint64_t *total, uint64_t *totalFree)
{
    struct statvfs st;
    if (statvfs(dir && *dir ? dir : ".", &st) != 0)
        return FALSE;
    if (freeToCaller) *freeToCaller = (uint64_t)st.f_bavail * st.f_frsize;
    if (total) *total = (uint64_t)st.f_blocks * st.f_frsize;
    if (totalFree) *totalFree = (uint64_t)st.f_bfree * st.f_frsize;
    return TRUE;
}

EXPORT BOOL GetDiskFreeSpaceExW(const WCHAR *dir, uint64_t *freeToCaller, uint64_t *total, uint64_t *totalFree)
{
    char path[4096];
    size_t i = 0;
    /* UTF-16 to UTF-8, enough for a path */
    for (; dir && *dir && i < sizeof path - 4; dir++) {
        unsigned int c = *dir;
        if (c < 0x80) path[i++] = (char)c;
        else if (c < 0x800) { path[i++] = (char)(0xC0 | c >> 6); path[i++] = (char)(0x80 | (c & 0x3F)); }
        else { path[i++] = (char)(0xE0 | c >> 12); path[i++] = (char)(0x80 | (c >> 6 & 0x3F)); path[i++] = (char)(0x80 | (c & 0x3F)); }
    }
    path[i] = 0;
    return GetDiskFreeSpaceExA(path, freeToCaller, total, totalFree);
}

/* No program is registered to open anything: the "cannot run" answers. */
EXPORT unsigned int WinExec(const char *cmdLine, unsigned int show) { return 2; /* ERROR_FILE_NOT_FOUND */ }

/* ---- shell32 ---- */

EXPORT intptr_t ShellExecuteW(HANDLE hwnd, const WCHAR *op, const WCHAR *file, const WCHAR *params, const WCHAR *dir, int show)
{
    return 31; /* SE_ERR_NOASSOC */
}

/* No shell icons or type names: the call fails and fills nothing. */
EXPORT intptr_t SHGetFileInfoA(const char *path, unsigned int attributes, void *info, unsigned int size, unsigned int flags)
{
    memset(info, 0, size);
    return 0;
}

/* ---- ole32: no OLE storage or objects ---- */

#define E_NOTIMPL ((int)0x80004001)
EXPORT int CreateILockBytesOnHGlobal(HANDLE hGlobal, BOOL deleteOnRelease, void **lockBytes) { *lockBytes = NULL; return E_NOTIMPL; }
EXPORT int StgCreateDocfileOnILockBytes(void *lockBytes, unsigned int mode, unsigned int reserved, void **storage) { *storage = NULL; return E_NOTIMPL; }
EXPORT int OleCreateStaticFromData(void *data, const void *riid, int render, void *format, void *site, void *storage, void **obj) { *obj = NULL; return E_NOTIMPL; }
EXPORT int OleSetContainedObject(void *unknown, BOOL contained) { return E_NOTIMPL; }

/* ---- wtsapi32: session-change notices (lock, log off) never come here, but may be asked for ---- */

EXPORT BOOL WTSRegisterSessionNotification(HANDLE hwnd, unsigned int flags) { return TRUE; }
EXPORT BOOL WTSUnRegisterSessionNotification(HANDLE hwnd) { return TRUE; }

/* ---- netapi32: a machine with no NetBIOS adapters ---- */

#define NCBENUM 0x37
#define NRC_GOODRET 0x00
#define NRC_BRIDGE 0x23
typedef struct { unsigned char command, retcode, lsn, num; unsigned char *buffer; unsigned short length; } NCB_HEAD;

EXPORT unsigned char Netbios(NCB_HEAD *ncb)
{
    if (ncb->command == NCBENUM) {
        if (ncb->buffer && ncb->length > 0)
            ncb->buffer[0] = 0; /* LANA_ENUM.length: no adapters */
        return ncb->retcode = NRC_GOODRET;
    }
    return ncb->retcode = NRC_BRIDGE; /* no such adapter */
}

/* Idle detection (MouseKeyboardSensor): the time of the last input is the X server's idle time
   (MIT-SCREEN-SAVER, libXss loaded on first use) taken back from the tick count the caller
   compares it with (Mono's Environment.TickCount: monotonic milliseconds). Without the extension
   the call fails and the sensor reads no idle time, as its own fallback does. */
typedef struct { unsigned int cbSize, dwTime; } LASTINPUTINFO;
typedef struct { unsigned long window; int state, kind; unsigned long til_or_since, idle, event_mask; } XSS_INFO;
EXPORT BOOL GetLastInputInfo(LASTINPUTINFO *info)
{
    static int tried;
    static XSS_INFO *xi; /* one reply buffer for every call */
    static int (*xss_query)(void *, unsigned long, XSS_INFO *);
    void *d = display();
    if (!tried) {
        tried = 1;
        void *xss = dlopen("libXss.so.1", RTLD_LAZY);
        XSS_INFO *(*xss_alloc)(void) = xss ? dlsym(xss, "XScreenSaverAllocInfo") : NULL;
        xss_query = xss ? dlsym(xss, "XScreenSaverQueryInfo") : NULL;
        xi = xss_alloc ? xss_alloc() : NULL;
    }
    if (!d || !xi || !xss_query || !xss_query(d, x_root_window(d, x_default_screen(d)), xi))
        return FALSE;
    struct timespec now;
    clock_gettime(CLOCK_MONOTONIC, &now);
    info->dwTime = (unsigned int)(now.tv_sec * 1000 + now.tv_nsec / 1000000 - xi->idle);
    return TRUE;
}
