/*
 * Win32 stand-in for Mono: the Windows DLL entry points the program P/Invokes (user32,
 * kernel32, gdi32, shell32, imm32, ole32, netapi32, wtsapi32), answered as Windows answers on a machine
 * with nothing else to do. Mono has no such DLLs; Zenmevio.exe.config maps each DLL name to
 * this library (libzenwin32.so, built by Win32.targets into the program's folder).
 *
 * Mono's Windows Forms draws and manages its own windows; this library owns none of them. So:
 * showing, moving and placing a window are done on its Control (Control.FromHandle) through
 * Mono's embedding API, the runtime being this same process, a hot key is grabbed on the X
 * root window and posted to its window as WM_HOTKEY through Mono, and a press on a form's caption
 * or border moves or sizes it as Windows does after WM_NCHITTEST; other calls that change a window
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
#include <poll.h>
#include <pthread.h>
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
static int screen_saver_on(void);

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
    case SPI_GETSCREENSAVERRUNNING: /* the X server's own screen saver (see below) */
        *(BOOL *)pv = screen_saver_on();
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

/* Looked up until Windows Forms is loaded, by whichever thread asks first (the caption-drag
   thread asks too). */
static int winforms(void)
{
    static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
    pthread_mutex_lock(&lock);
    if (!control_class) {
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
    pthread_mutex_unlock(&lock);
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

/* ---- user32: hot keys, grabbed on the X root window ---- */

/* Each key is grabbed on a connection of its own, also with Caps Lock and Num Lock (Mod2) on; a
   thread takes the grabbed presses and posts WM_HOTKEY (wParam the id, lParam the modifiers and
   the key code << 16, as Windows sends it) to the registering window as the X client message by
   which Mono's X11 driver posts messages (_SWF_PostMessageAtom: window, message, wParam, lParam):
   the thread never enters Mono, and Mono's own loop takes the message on the window's thread.
   A key another program holds, or one already registered here, fails as on Windows; a destroyed
   window's keys are freed, as Windows frees them. */
#define WM_HOTKEY 0x0312
#define MAX_HOTKEYS 32
typedef struct { HANDLE hwnd; int id; unsigned int modifiers, vk, keycode, mask; } HOTKEY;
static HOTKEY hotkeys[MAX_HOTKEYS];
static int hotkey_count, grab_failed;
static pthread_mutex_t hotkey_lock = PTHREAD_MUTEX_INITIALIZER;
static void *hotkey_display;
static unsigned long hotkey_root, post_atom;
static int (*x_grab_key)(void *, int, unsigned int, unsigned long, int, int, int);
static int (*x_ungrab_key)(void *, int, unsigned int, unsigned long);
static unsigned char (*x_keysym_to_keycode)(void *, unsigned long);
static int (*x_next_event)(void *, void *), (*x_pending)(void *), (*x_connection_number)(void *), (*x_send_event)(void *, unsigned long, int, long, void *);
static unsigned long (*x_intern_atom)(void *, const char *, int);
static int (*x_sync)(void *, int), (*x_flush)(void *);
static int (*x_previous_error)(void *, void *);
static int (*(*x_set_error_handler)(int (*)(void *, void *)))(void *, void *);

typedef struct { int type; unsigned long serial; int send_event; void *display; unsigned long window, root, subwindow, time;
                 int x, y, x_root, y_root; unsigned int state, keycode; int same_screen; } XKEYEVENT;
typedef struct { int type; unsigned long serial; int send_event; void *display; unsigned long window, message_type;
                 int format; long l[5]; } XCLIENTEVENT;
typedef struct { int type; unsigned long serial; int send_event; void *display; unsigned long event, window; int override_redirect; } XMAPEVENT;
typedef union { int type; XKEYEVENT key; XCLIENTEVENT client; XMAPEVENT map; long pad[24]; } XEVENT;
#define KeyPress 2
#define ClientMessage 33
#define ShiftMask 1
#define LockMask 2
#define ControlMask 4
#define Mod1Mask 8
#define Mod2Mask 16
#define Mod4Mask 64
static const unsigned int lock_variants[] = { 0, LockMask, Mod2Mask, LockMask | Mod2Mask };

/* The keysym of a Windows virtual-key code, 0 for one with none. */
static unsigned long keysym_of(unsigned int vk)
{
    static const struct { unsigned char vk; unsigned short keysym; } named[] = {
        { 0x08, 0xFF08 }, { 0x09, 0xFF09 }, { 0x0D, 0xFF0D }, { 0x13, 0xFF13 }, { 0x1B, 0xFF1B }, { 0x20, 0x20 },
        { 0x21, 0xFF55 }, { 0x22, 0xFF56 }, { 0x23, 0xFF57 }, { 0x24, 0xFF50 }, { 0x25, 0xFF51 }, { 0x26, 0xFF52 },
        { 0x27, 0xFF53 }, { 0x28, 0xFF54 }, { 0x2C, 0xFF61 }, { 0x2D, 0xFF63 }, { 0x2E, 0xFFFF },
        { 0xBA, ';' }, { 0xBB, '=' }, { 0xBC, ',' }, { 0xBD, '-' }, { 0xBE, '.' }, { 0xBF, '/' }, { 0xC0, '`' },
        { 0xDB, '[' }, { 0xDC, '\\' }, { 0xDD, ']' }, { 0xDE, '\'' } };
    size_t i;
    if ((vk >= '0' && vk <= '9') || (vk >= 'A' && vk <= 'Z'))
        return vk >= 'A' ? vk + 32 : vk;       /* XK_0..XK_9, XK_a..XK_z */
    if (vk >= 0x60 && vk <= 0x6F)
        return (vk < 0x6A ? 0xFFB0 : 0xFFA0) + vk - 0x60;  /* XK_KP_0..XK_KP_9, XK_KP_Multiply..XK_KP_Divide */
    if (vk >= 0x70 && vk <= 0x87)
        return 0xFFBE + vk - 0x70;             /* XK_F1..XK_F24 */
    for (i = 0; i < sizeof named / sizeof *named; i++)
        if (named[i].vk == vk)
            return named[i].keysym;
    return 0;
}

static int grab_error(void *d, void *error)
{
    if (d == hotkey_display) {
        grab_failed = 1;
        return 0;
    }
    return x_previous_error ? x_previous_error(d, error) : 0;
}

/* Waits for the grabbed presses and posts each to its window. The connection is read under the
   table's lock, so a registration's grab errors reach its own error handler. */
static void *hotkey_thread(void *unused)
{
    struct pollfd fd = { x_connection_number(hotkey_display), POLLIN, 0 };
    XEVENT ev;
    int i;
    for (;;) {
        poll(&fd, 1, -1);
        pthread_mutex_lock(&hotkey_lock);
        while (x_pending(hotkey_display)) {
            x_next_event(hotkey_display, &ev);
            unsigned int mask = ev.key.state & (ShiftMask | ControlMask | Mod1Mask | Mod4Mask);
            XEVENT post = { .client = { ClientMessage, 0, TRUE, hotkey_display, 0, post_atom, 32, { 0, WM_HOTKEY } } };
            for (i = 0; ev.type == KeyPress && i < hotkey_count; i++)
                if (hotkeys[i].keycode == ev.key.keycode && hotkeys[i].mask == mask) {
                    post.client.window = post.client.l[0] = (intptr_t)hotkeys[i].hwnd;  /* Mono's handle: its X window */
                    post.client.l[2] = hotkeys[i].id;
                    post.client.l[3] = hotkeys[i].modifiers | hotkeys[i].vk << 16;
                }
            if (post.client.window) {
                x_send_event(hotkey_display, post.client.window, FALSE, 0, &post);
                x_flush(hotkey_display);
            }
        }
        pthread_mutex_unlock(&hotkey_lock);
    }
    return NULL;
}

/* The hot-key connection and its thread, on first use. */
static int hotkey_x(void)
{
    static int tried;
    if (!tried) {
        tried = 1;
        void *x11 = display() ? dlopen("libX11.so.6", RTLD_LAZY) : NULL;
        pthread_t thread;
        if (x11) {
            x_grab_key = dlsym(x11, "XGrabKey");
            x_ungrab_key = dlsym(x11, "XUngrabKey");
            x_keysym_to_keycode = dlsym(x11, "XKeysymToKeycode");
            x_next_event = dlsym(x11, "XNextEvent");
            x_sync = dlsym(x11, "XSync");
            x_flush = dlsym(x11, "XFlush");
            x_set_error_handler = dlsym(x11, "XSetErrorHandler");
            x_send_event = dlsym(x11, "XSendEvent");
            x_pending = dlsym(x11, "XPending");
            x_connection_number = dlsym(x11, "XConnectionNumber");
            x_intern_atom = dlsym(x11, "XInternAtom");
            if (x_grab_key && x_ungrab_key && x_keysym_to_keycode && x_next_event && x_sync && x_flush && x_set_error_handler
                && x_send_event && x_intern_atom && x_pending && x_connection_number)
                hotkey_display = x_open(NULL);
        }
        if (hotkey_display) {
            hotkey_root = x_root_window(hotkey_display, x_default_screen(hotkey_display));
            post_atom = x_intern_atom(hotkey_display, "_SWF_PostMessageAtom", FALSE);
            if (pthread_create(&thread, NULL, hotkey_thread, NULL) == 0)
                pthread_detach(thread);
            else
                hotkey_display = NULL;
        }
    }
    return hotkey_display != NULL;
}

static void ungrab(const HOTKEY *key)
{
    size_t i;
    for (i = 0; i < sizeof lock_variants / sizeof *lock_variants; i++)
        x_ungrab_key(hotkey_display, key->keycode, key->mask | lock_variants[i], hotkey_root);
    x_flush(hotkey_display);
}

/* Drops entry i (the table's lock held). */
static void drop_hotkey(int i)
{
    ungrab(&hotkeys[i]);
    hotkeys[i] = hotkeys[--hotkey_count];
}

EXPORT BOOL RegisterHotKey(HANDLE hwnd, int id, unsigned int modifiers, unsigned int vk)
{
    HOTKEY key = { hwnd, id, modifiers, vk, 0, 0 };
    void *dummy, *cookie;
    size_t v;
    int i;
    BOOL ok;
    if (!winforms() || !hotkey_x() || !keysym_of(vk))
        return FALSE;
    key.keycode = x_keysym_to_keycode(hotkey_display, keysym_of(vk));
    key.mask = (modifiers & 1 ? Mod1Mask : 0) | (modifiers & 2 ? ControlMask : 0) | (modifiers & 4 ? ShiftMask : 0) | (modifiers & 8 ? Mod4Mask : 0);
    if (!key.keycode)
        return FALSE;
    pthread_mutex_lock(&hotkey_lock);
    cookie = mono_attach_coop(mono_current_domain(), &dummy);
    for (i = hotkey_count - 1; i >= 0; i--)
        if (!control_of(hotkeys[i].hwnd))
            drop_hotkey(i);
    mono_detach_coop(cookie, &dummy);
    ok = hotkey_count < MAX_HOTKEYS;
    for (i = 0; i < hotkey_count; i++)
        if (hotkeys[i].keycode == key.keycode && hotkeys[i].mask == key.mask)
            ok = FALSE;
    if (ok) {
        x_previous_error = x_set_error_handler(grab_error);
        grab_failed = 0;
        for (v = 0; v < sizeof lock_variants / sizeof *lock_variants; v++)
            x_grab_key(hotkey_display, key.keycode, key.mask | lock_variants[v], hotkey_root, FALSE, 1, 1);  /* GrabModeAsync */
        x_sync(hotkey_display, FALSE);
        x_set_error_handler(x_previous_error);
        ok = !grab_failed;
        if (ok)
            hotkeys[hotkey_count++] = key;
        else
            ungrab(&key);  /* the variants it did get */
    }
    pthread_mutex_unlock(&hotkey_lock);
    return ok;
}

EXPORT BOOL UnregisterHotKey(HANDLE hwnd, int id)
{
    int i;
    BOOL found = FALSE;
    if (!hotkey_display)
        return FALSE;
    pthread_mutex_lock(&hotkey_lock);
    for (i = 0; i < hotkey_count && !found; i++)
        if (hotkeys[i].hwnd == hwnd && hotkeys[i].id == id) {
            drop_hotkey(i);
            found = TRUE;
        }
    pthread_mutex_unlock(&hotkey_lock);
    return found;
}

/* ---- user32: the non-client area: hit test and caption drag, as Windows does them ---- */

/* Windows asks a window what a button press hits (WM_NCHITTEST) and, for its caption or a border,
   moves or sizes the window itself until the button is released; Mono's X11 driver sends no
   WM_NCHITTEST for a press inside a window, so a skinned borderless form (EForm) could not be
   dragged. Here, as a window manager would: a thread with an X connection of its own holds a
   synchronous button-1 grab on each of this program's forms (found as they are mapped on the root
   window). A press on the form itself (not on a child control) is frozen and the form asked
   WM_NCHITTEST with the screen point, through Control.Invoke, which runs it on the form's thread
   and waits (Mono's cross-thread SendMessage does not wait for the answer); for HTCAPTION or a
   border code the thread follows the pointer, moving or sizing the form's X window (Mono takes the
   new bounds from its ConfigureNotify) until the release, within the form's minimum and maximum
   size; any other answer replays the press to Mono as if nothing had held it. */
#define HTCAPTION 2
#define HTLEFT 10
#define HTBOTTOMRIGHT 17
#define WM_NCHITTEST 0x0084
#define WM_MOVING 0x0216
#define WM_EXITSIZEMOVE 0x0232
#define ButtonPress 4
#define ButtonRelease 5
#define MotionNotify 6
#define MapNotify 19
#define ButtonPressMask (1L << 2)
#define ButtonReleaseMask (1L << 3)
#define PointerMotionMask (1L << 6)
#define SubstructureNotifyMask (1L << 19)
#define AsyncPointer 0
#define ReplayPointer 2
#define AnyModifier (1U << 15)
static void *frame_display, *frame_domain, *(*mono_thread_attach)(void *);
static void (*mono_thread_detach)(void *);
static int (*x_select_input)(void *, unsigned long, long), (*x_free)(void *);
static int (*x_query_tree)(void *, unsigned long, unsigned long *, unsigned long *, unsigned long **, unsigned int *);
static int (*x_grab_button)(void *, unsigned int, unsigned int, unsigned long, int, unsigned int, int, int, unsigned long, unsigned long);
static int (*x_allow_events)(void *, int, unsigned long), (*x_move_resize)(void *, unsigned long, int, int, unsigned int, unsigned int);
static int (*x_get_geometry)(void *, unsigned long, unsigned long *, int *, int *, unsigned int *, unsigned int *, unsigned int *, unsigned int *);
static int (*frame_previous_error)(void *, void *);

/* Errors on this connection (a window gone before its grab) are dropped; others go on. */
static int frame_error(void *d, void *error)
{
    return d == frame_display ? 0 : frame_previous_error ? frame_previous_error(d, error) : 0;
}

/* Work done in Mono, on a short-lived thread of its own: the thread enters Mono, does it and
   ends, so no thread of this library stays known to Mono (its collector would wait for it). */
typedef struct { unsigned long *windows; unsigned int n; char *forms; intptr_t hwnd, lparam; int hit, min[2], max[2], msg; } MONO_WORK;

static void *(*mono_array_new)(void *, void *, uintptr_t), *(*mono_object_class)(void), *(*mono_intptr_class)(void);
static void *(*mono_box)(void *, void *, void *), *(*mono_array_addr)(void *, int, uintptr_t), *(*mono_gchandle_target)(uint32_t);
static void (*mono_set_arrayref)(void *, void *, void *);
static void *msg_class;
static uint32_t hit_test;  /* a GC handle on the delegate of NativeWindow.WndProc(hwnd, msg, wParam, lParam) */

/* The delegate Control.Invoke runs the hit test through, made once (in Mono, by a work thread). */
static int hit_test_delegate(void)
{
    uint32_t (*gchandle_new)(void *, int) = dlsym(RTLD_DEFAULT, "mono_gchandle_new");
    void *(*method_object)(void *, void *, void *) = dlsym(RTLD_DEFAULT, "mono_method_get_object");
    void *(*type_object)(void *, void *) = dlsym(RTLD_DEFAULT, "mono_type_get_object"), *(*type_of)(void *) = dlsym(RTLD_DEFAULT, "mono_class_get_type");
    void *image = mono_loaded_image("System.Windows.Forms"), *window_class, *delegate_class, *wndproc, *info, *type, *delegate;
    if (hit_test)
        return 1;
    mono_array_new = dlsym(RTLD_DEFAULT, "mono_array_new");
    mono_object_class = dlsym(RTLD_DEFAULT, "mono_get_object_class");
    mono_intptr_class = dlsym(RTLD_DEFAULT, "mono_get_intptr_class");
    mono_box = dlsym(RTLD_DEFAULT, "mono_value_box");
    mono_array_addr = dlsym(RTLD_DEFAULT, "mono_array_addr_with_size");
    mono_set_arrayref = dlsym(RTLD_DEFAULT, "mono_gc_wbarrier_set_arrayref");
    mono_gchandle_target = dlsym(RTLD_DEFAULT, "mono_gchandle_get_target");
    if (!image || !gchandle_new || !method_object || !type_object || !type_of || !mono_array_new || !mono_object_class || !mono_intptr_class
        || !mono_box || !mono_array_addr || !mono_set_arrayref || !mono_gchandle_target)
        return 0;
    msg_class = mono_class_named(image, "System.Windows.Forms", "Msg");
    window_class = mono_class_named(image, "System.Windows.Forms", "NativeWindow");
    delegate_class = mono_class_named(image, "System.Windows.Forms", "XplatUIX11/WndProcDelegate");
    wndproc = window_class ? mono_method_named(window_class, "WndProc", 4) : NULL;
    if (!msg_class || !delegate_class || !wndproc)
        return 0;
    info = method_object(frame_domain, wndproc, window_class);
    type = type_object(frame_domain, type_of(delegate_class));
    delegate = info && type ? call(mono_class_of(info), info, "CreateDelegate", 1, (void *[]){ type }) : NULL;
    if (delegate)
        hit_test = gchandle_new(delegate, FALSE);
    return hit_test != 0;
}

static void *mono_work(void *arg)
{
    MONO_WORK *work = arg;
    void *thread = mono_thread_attach(frame_domain), *control, *hit, *form;
    unsigned int i;
    int msg = work->msg ? work->msg : WM_NCHITTEST;  /* WM_MOVING's lParam points at the proposed RECT */
    intptr_t wparam = 0;
    if (winforms() && work->windows) {
        for (i = 0; i < work->n; i++) {
            control = control_of((HANDLE)(intptr_t)work->windows[i]);
            work->forms[i] = control && is_form(control);
        }
    } else if (winforms() && (form = control_of((HANDLE)work->hwnd)) && hit_test_delegate()) {
        /* Control.Invoke(NativeWindow.WndProc, hwnd, WM_NCHITTEST, 0, point): on the form's thread */
        void *args = mono_array_new(frame_domain, mono_object_class(), 4);
        void *values[4] = { mono_box(frame_domain, mono_intptr_class(), &work->hwnd), mono_box(frame_domain, msg_class, &msg),
                            mono_box(frame_domain, mono_intptr_class(), &wparam), mono_box(frame_domain, mono_intptr_class(), &work->lparam) };
        for (i = 0; i < 4; i++)
            mono_set_arrayref(args, mono_array_addr(args, sizeof(void *), i), values[i]);
        hit = call(control_class, form, "Invoke", 2, (void *[]){ mono_gchandle_target(hit_test), args });
        work->hit = hit ? (int)*(intptr_t *)mono_unbox(hit) : 0;
        /* the size limits Windows' sizing takes from WM_GETMINMAXINFO, which a form answers with these */
        void *min = call(form_class, form, "get_MinimumSize", 0, NULL), *max = call(form_class, form, "get_MaximumSize", 0, NULL);
        if (min)
            memcpy(work->min, mono_unbox(min), sizeof work->min);
        if (max)
            memcpy(work->max, mono_unbox(max), sizeof work->max);
    }
    mono_thread_detach(thread);
    return NULL;
}

static void in_mono(MONO_WORK *work)
{
    pthread_t thread;
    if (pthread_create(&thread, NULL, mono_work, work) == 0)
        pthread_join(thread, NULL);
}

/* The window's parent: a form's client window sits in its frame window. */
static unsigned long parent_of(unsigned long w)
{
    unsigned long root, parent = 0, *children = NULL;
    unsigned int n;
    if (x_query_tree(frame_display, w, &root, &parent, &children, &n) && children)
        x_free(children);
    return parent;
}

/* Grabs the press on every form among the children of a top-level window. */
static void grab_forms_in(unsigned long top)
{
    static int handler_set;
    unsigned long root, parent;
    unsigned int i;
    MONO_WORK work = { NULL };
    if (!x_query_tree(frame_display, top, &root, &parent, &work.windows, &work.n) || !work.windows)
        return;
    if (!handler_set) {  /* Mono's X driver, which made the window, has set its own by now */
        handler_set = 1;
        frame_previous_error = x_set_error_handler(frame_error);
    }
    work.forms = calloc(work.n, 1);
    if (work.forms)
        in_mono(&work);
    for (i = 0; work.forms && i < work.n; i++)
        if (work.forms[i])
            x_grab_button(frame_display, 1, AnyModifier, work.windows[i], FALSE, ButtonPressMask | ButtonReleaseMask | PointerMotionMask,
                          0 /* GrabModeSync */, 1 /* GrabModeAsync */, 0, 0);
    free(work.forms);
    x_free(work.windows);
    x_flush(frame_display);
}

/* Moves (HTCAPTION) or sizes (a border) the form's frame window with the pointer until the button
   is released; the grab started by the press holds the pointer meanwhile. A move asks the form
   WM_MOVING at each step and WM_EXITSIZEMOVE at the release, as Windows does. */
static void follow_pointer(unsigned long form, const MONO_WORK *limits, int x0, int y0)
{
    unsigned long frame = parent_of(form), root;
    int hit = limits->hit, fx, fy, l = hit == HTLEFT || hit == 13 || hit == 16, r = hit == 11 || hit == 14 || hit == HTBOTTOMRIGHT;
    int t = hit == 12 || hit == 13 || hit == 14, b = hit == 15 || hit == 16 || hit == HTBOTTOMRIGHT;
    unsigned int fw, fh, border, depth;
    XEVENT ev;
    if (!frame || !x_get_geometry(frame_display, frame, &root, &fx, &fy, &fw, &fh, &border, &depth))
        return;
    int minw = limits->min[0] > 0 ? limits->min[0] : 1, minh = limits->min[1] > 0 ? limits->min[1] : 1;
    int maxw = limits->max[0] > 0 ? limits->max[0] : 32767, maxh = limits->max[1] > 0 ? limits->max[1] : 32767;
    x_allow_events(frame_display, AsyncPointer, 0);
    x_flush(frame_display);
    do {
        x_next_event(frame_display, &ev);
        if (ev.type != MotionNotify && ev.type != ButtonRelease)
            continue;
        int dx = ev.key.x_root - x0, dy = ev.key.y_root - y0, x = fx, y = fy, w = (int)fw, h = (int)fh;
        if (hit == HTCAPTION) {
            /* WM_MOVING with the proposed rectangle, which the form may change (edge docking) */
            RECT rc = { x + dx, y + dy, x + dx + w, y + dy + h };
            MONO_WORK moving = { NULL, 0, NULL, limits->hwnd, (intptr_t)&rc, 0, { 0 }, { 0 }, WM_MOVING };
            in_mono(&moving);
            x = rc.left;
            y = rc.top;
            w = rc.right - rc.left > 0 ? rc.right - rc.left : w;
            h = rc.bottom - rc.top > 0 ? rc.bottom - rc.top : h;
        } else {
            w += r ? dx : l ? -dx : 0;
            h += b ? dy : t ? -dy : 0;
            w = w < minw ? minw : w > maxw ? maxw : w;
            h = h < minh ? minh : h > maxh ? maxh : h;
            if (l)
                x = fx + (int)fw - w;  /* the right edge stays */
            if (t)
                y = fy + (int)fh - h;
        }
        x_move_resize(frame_display, frame, x, y, (unsigned int)w, (unsigned int)h);
        x_flush(frame_display);
    } while (ev.type != ButtonRelease);
    MONO_WORK exit_move = { NULL, 0, NULL, limits->hwnd, 0, 0, { 0 }, { 0 }, WM_EXITSIZEMOVE };
    in_mono(&exit_move);
}

static void *frame_thread(void *unused)
{
    unsigned long root = x_root_window(frame_display, x_default_screen(frame_display)), r, p, *tops = NULL, form;
    unsigned int n, i;
    XEVENT ev;
    x_select_input(frame_display, root, SubstructureNotifyMask);
    if (x_query_tree(frame_display, root, &r, &p, &tops, &n) && tops) {
        for (i = 0; i < n; i++)
            grab_forms_in(tops[i]);
        x_free(tops);
    }
    for (;;) {
        x_next_event(frame_display, &ev);
        if (ev.type == MapNotify) {
            grab_forms_in(ev.map.window);
        } else if (ev.type == ButtonPress) {
            MONO_WORK work = { NULL, 0, NULL, 0, 0, 0 };
            form = ev.key.window;
            if (!ev.key.subwindow) {  /* on the form itself, not on a child control */
                work.hwnd = (intptr_t)form;
                work.lparam = (ev.key.y_root & 0xFFFF) << 16 | (ev.key.x_root & 0xFFFF);
                in_mono(&work);
            }
            int result = work.hit;
            if (result == HTCAPTION || (result >= HTLEFT && result <= HTBOTTOMRIGHT)) {
                follow_pointer(form, &work, ev.key.x_root, ev.key.y_root);
            } else {
                x_allow_events(frame_display, ReplayPointer, 0);
                x_flush(frame_display);
            }
        }
    }
    return NULL;
}

/* Started when the program first loads this library, before its first form shows. */
__attribute__((constructor)) static void start_frame_thread(void)
{
    pthread_t thread;
    void *x11 = display() && hotkey_x() ? dlopen("libX11.so.6", RTLD_LAZY) : NULL;
    /* the domain of the program's thread that loads this library, for the thread to enter */
    void *(*domain)(void) = dlsym(RTLD_DEFAULT, "mono_domain_get");
    mono_thread_attach = dlsym(RTLD_DEFAULT, "mono_thread_attach");
    mono_thread_detach = dlsym(RTLD_DEFAULT, "mono_thread_detach");
    frame_domain = domain && mono_thread_attach && mono_thread_detach ? domain() : NULL;
    if (!x11 || !frame_domain)
        return;
    x_select_input = dlsym(x11, "XSelectInput");
    x_free = dlsym(x11, "XFree");
    x_query_tree = dlsym(x11, "XQueryTree");
    x_grab_button = dlsym(x11, "XGrabButton");
    x_allow_events = dlsym(x11, "XAllowEvents");
    x_move_resize = dlsym(x11, "XMoveResizeWindow");
    x_get_geometry = dlsym(x11, "XGetGeometry");
    if (x_select_input && x_free && x_query_tree && x_grab_button && x_allow_events && x_move_resize && x_get_geometry)
        frame_display = x_open(NULL);
    if (frame_display && pthread_create(&thread, NULL, frame_thread, NULL) == 0)
        pthread_detach(thread);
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

/* Mono's DCs are its GDI+ graphics: Graphics.GetHdc hands out libgdiplus's own, held busy until
   ReleaseHdc. The one DC the program copies from is the screen's (Graphics.FromHwnd(IntPtr.Zero),
   CaptureForm), so BitBlt reads the area from the X screen and draws it into the destination
   graphics, the rop being a plain copy; FALSE where it can't. */
typedef struct { int width, height, xoffset, format; char *data; int byte_order, bitmap_unit, bitmap_bit_order, bitmap_pad,
                 depth, bytes_per_line, bits_per_pixel; } XIMAGE;  /* the leading fields of Xlib's XImage */
EXPORT BOOL BitBlt(HANDLE dst, int x, int y, int w, int h, HANDLE src, int sx, int sy, int rop)
{
    static int tried;
    static int (*get_dc)(HANDLE, HANDLE *), (*release_dc)(HANDLE, HANDLE), (*from_scan0)(int, int, int, int, void *, void **);
    static int (*draw)(HANDLE, void *, int, int, int, int), (*dispose)(void *), (*x_destroy_image)(XIMAGE *);
    static XIMAGE *(*x_get_image)(void *, unsigned long, int, int, unsigned int, unsigned int, unsigned long, int);
    void *d = display(), *bitmap;
    HANDLE held;
    XIMAGE *image;
    BOOL ok = FALSE;
    int i, j;
    if (!tried) {
        tried = 1;
        void *gdip = dlopen("libgdiplus.so.0", RTLD_LAZY), *x11 = d ? dlopen("libX11.so.6", RTLD_LAZY) : NULL;
        if (gdip && x11) {
            get_dc = dlsym(gdip, "GdipGetDC");
            release_dc = dlsym(gdip, "GdipReleaseDC");
            from_scan0 = dlsym(gdip, "GdipCreateBitmapFromScan0");
            draw = dlsym(gdip, "GdipDrawImageRectI");
            dispose = dlsym(gdip, "GdipDisposeImage");
            x_get_image = dlsym(x11, "XGetImage");
            x_destroy_image = dlsym(x11, "XDestroyImage");
        }
    }
    screen_size();
    if (w > screen_w - sx)  /* X answers only within the screen */
        w = screen_w - sx;
    if (h > screen_h - sy)
        h = screen_h - sy;
    if (!dst || !get_dc || !release_dc || !from_scan0 || !draw || !dispose || !x_get_image || !x_destroy_image || sx < 0 || sy < 0 || w <= 0 || h <= 0)
        return FALSE;
    image = x_get_image(d, x_root_window(d, x_default_screen(d)), sx, sy, w, h, ~0UL /* AllPlanes */, 2 /* ZPixmap */);
    if (!image)
        return FALSE;
    /* 32 bits a pixel are B, G, R and an unused byte, made opaque alpha: GDI+'s PixelFormat32bppARGB */
    for (i = 0; image->bits_per_pixel == 32 && i < h; i++)
        for (j = 0; j < w; j++)
            image->data[i * image->bytes_per_line + j * 4 + 3] = (char)0xFF;
    if (image->bits_per_pixel == 32 && from_scan0(w, h, image->bytes_per_line, 0x26200A, image->data, &bitmap) == 0) {
        release_dc(dst, dst);  /* GDI+ draws only into a graphics whose DC is not out */
        ok = draw(dst, bitmap, x, y, w, h) == 0;
        get_dc(dst, &held);    /* out again, for the caller's ReleaseHdc */
        dispose(bitmap);
    }
    x_destroy_image(image);
    return ok;
}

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
static XSS_INFO *xss_info(void)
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
        return NULL;
    return xi;
}

/* ScreenSaverSensor: the same extension's state (ScreenSaverOn = 1) tells whether the X
   server's screen saver runs; without the extension none runs. */
static int screen_saver_on(void)
{
    XSS_INFO *xi = xss_info();
    return xi && xi->state == 1;
}

EXPORT BOOL GetLastInputInfo(LASTINPUTINFO *info)
{
    XSS_INFO *xi = xss_info();
    if (!xi)
        return FALSE;
    struct timespec now;
    clock_gettime(CLOCK_MONOTONIC, &now);
    info->dwTime = (unsigned int)(now.tv_sec * 1000 + now.tv_nsec / 1000000 - xi->idle);
    return TRUE;
}
