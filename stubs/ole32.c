/* Stand-in for the viewer control (CLSID D23ABBAD-EC3F-4DF5-9E82-6A17A0D4F0CE) and for ole32's
 * CoCreateInstance, so that the library runs under Mono on Linux, where Mono loads "ole32.dll" as
 * libole32.so. It keeps a history, answers from it and fires the control's events from the calls
 * it gets; it lays out and draws nothing. Build: gcc -shared -fPIC -o libole32.so ole32.c */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef int32_t HRESULT;
typedef uint16_t WCHAR;
typedef WCHAR *BSTR;
typedef int16_t VARIANT_BOOL;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;
typedef struct { uint16_t vt, reserved[3]; void *value[2]; } VARIANT;
typedef struct {
	HRESULT (*QueryInterface)(void *self, const GUID *iid, void **out);
	uint32_t (*AddRef)(void *self);
	uint32_t (*Release)(void *self);
} IUnknownVtbl;

#define S_OK 0
#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define REGDB_E_CLASSNOTREG ((HRESULT)0x80040154)
#define CONNECT_E_NOCONNECTION ((HRESULT)0x80040200)
#define DLCTL_DLIMAGES 0x10
#define DLCTL_VIDEOS 0x20
#define DLCTL_BGSOUNDS 0x40

static const GUID CLSID_Viewer = {0xD23ABBAD, 0xEC3F, 0x4DF5, {0x9E, 0x82, 0x6A, 0x17, 0xA0, 0xD4, 0xF0, 0xCE}};
static const GUID IID_IUnknown = {0x00000000, 0x0000, 0x0000, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}};
static const GUID IID_IDispatch = {0x00020400, 0x0000, 0x0000, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}};
static const GUID IID_IIEBrowserCtl = {0x7A03440E, 0x9612, 0x45A5, {0x85, 0x33, 0x64, 0xF2, 0xC8, 0xBF, 0xB0, 0xF0}};
static const GUID IID_Events = {0xA6730246, 0x5BD8, 0x49C3, {0x97, 0xD0, 0x9D, 0x1F, 0xDE, 0x30, 0xFA, 0x79}};
static const GUID IID_IConnectionPointContainer = {0xB196B284, 0xBAB4, 0x101A, {0xB6, 0x9C, 0x00, 0xAA, 0x00, 0x34, 0x1D, 0x07}};
static const GUID IID_IConnectionPoint = {0xB196B286, 0xBAB4, 0x101A, {0xB6, 0x9C, 0x00, 0xAA, 0x00, 0x34, 0x1D, 0x07}};

/* The events' places in _IIEBrowserCtlEvents; a sink's vtable has them after IDispatch's 7 slots. */
enum { SpaceToNextDocument, ContextMenuDisplay, AppCommand, DebugMessage, TitleChange, AfterShowHTML,
	BeforeNavigate, StatusTextChange, NavigateComplete, KeyDown };

struct Viewer;
/* One interface of the viewer: its vtable and the viewer that owns it. */
typedef struct { void **vtbl; struct Viewer *owner; } Itf;
typedef struct { uint32_t cookie; void *unk; } Sink;
typedef struct Viewer {
	Itf ctl, container, point;
	uint32_t refs, next_cookie;
	int closed, count, current, sink_count;
	BSTR *history;
	Sink *sinks;
} Viewer;

/* A BSTR as Mono lays it out on Linux: UTF-16 text with its byte count as 32 bits before it. */
static BSTR bstr_alloc(int length)
{
	uint32_t *block = malloc(4 + 2 * (size_t)length + 2);
	block[0] = 2 * length;
	((WCHAR *)(block + 1))[length] = 0;
	return (BSTR)(block + 1);
}

static void bstr_free(BSTR s) { if (s) free((uint32_t *)s - 1); }

static int bstr_len(BSTR s) { return s ? ((uint32_t *)s)[-1] / 2 : 0; }

/* A new BSTR of the ASCII text, then, where given, a space and the part [from, to) of tail. */
static BSTR bstr_make(const char *text, BSTR tail, int from, int to)
{
	int n = strlen(text), i;
	BSTR s = bstr_alloc(n + (tail ? (n ? 1 : 0) + to - from : 0));
	for (i = 0; i < n; i++)
		s[i] = (unsigned char)text[i];
	if (tail) {
		if (n)
			s[n++] = ' ';
		memcpy(s + n, tail + from, 2 * (size_t)(to - from));
	}
	return s;
}

static BSTR bstr_copy(BSTR s) { return bstr_make("", s, 0, bstr_len(s)); }

/* The place of the ASCII text in s at or after from, or -1. */
static int bstr_find(BSTR s, const char *text, int from)
{
	int n = strlen(text), length = bstr_len(s), i, j;
	for (i = from; i + n <= length; i++) {
		for (j = 0; j < n && s[i + j] == (unsigned char)text[j]; j++)
			;
		if (j == n)
			return i;
	}
	return -1;
}

static int guid_is(const GUID *a, const GUID *b) { return memcmp(a, b, sizeof(GUID)) == 0; }

/* Calls the event at place index on every advised sink with text, NavigateComplete also with the
 * viewer. Nothing is fired after CloseEventSink. */
static void fire(Viewer *v, int index, BSTR text)
{
	int i;
	void *events;
	if (v->closed)
		return;
	for (i = 0; i < v->sink_count; i++) {
		void *unk = v->sinks[i].unk;
		if ((*(IUnknownVtbl **)unk)->QueryInterface(unk, &IID_Events, &events) != S_OK)
			continue;
		void *method = (*(void ***)events)[7 + index];
		if (index == NavigateComplete)
			((HRESULT (*)(void *, void *, BSTR))method)(events, &v->ctl, text);
		else if (index == SpaceToNextDocument || index == AfterShowHTML)
			((HRESULT (*)(void *))method)(events);
		else
			((HRESULT (*)(void *, BSTR))method)(events, text);
		(*(IUnknownVtbl **)events)->Release(events);
	}
}

static void fire_text(Viewer *v, int index, BSTR text)
{
	fire(v, index, text);
	bstr_free(text);
}

/* DebugMessage with the method's name, and its argument after a space if it has one. */
static void debug(Viewer *v, const char *name, BSTR argument)
{
	fire_text(v, DebugMessage, bstr_make(name, argument, 0, bstr_len(argument)));
}

static HRESULT QueryInterface(Itf *self, const GUID *iid, void **out)
{
	Viewer *v = self->owner;
	if (guid_is(iid, &IID_IUnknown) || guid_is(iid, &IID_IDispatch) || guid_is(iid, &IID_IIEBrowserCtl))
		*out = &v->ctl;
	else if (guid_is(iid, &IID_IConnectionPointContainer))
		*out = &v->container;
	else if (guid_is(iid, &IID_IConnectionPoint))
		*out = &v->point;
	else {
		*out = NULL;
		return E_NOINTERFACE;
	}
	v->refs++;
	return S_OK;
}

static uint32_t AddRef(Itf *self) { return ++self->owner->refs; }

static uint32_t Release(Itf *self)
{
	Viewer *v = self->owner;
	int i;
	if (--v->refs)
		return v->refs;
	for (i = 0; i < v->sink_count; i++)
		(*(IUnknownVtbl **)v->sinks[i].unk)->Release(v->sinks[i].unk);
	for (i = 0; i < v->count; i++)
		bstr_free(v->history[i]);
	free(v->history);
	free(v->sinks);
	free(v);
	return 0;
}

static HRESULT NotImplemented() { return E_NOTIMPL; }

static HRESULT ShowHTML(Itf *self, BSTR html)
{
	Viewer *v = self->owner;
	int start = bstr_find(html, "<title>", 0), end;
	debug(v, "ShowHTML", html);
	if (start >= 0 && (end = bstr_find(html, "</title>", start + 7)) >= 0)
		fire_text(v, TitleChange, bstr_make("", html, start + 7, end));
	fire(v, AfterShowHTML, NULL);
	return S_OK;
}

static HRESULT FindTextW(Itf *self, BSTR text) { debug(self->owner, "FindTextW", text); return S_OK; }

/* Only the VARIANT's type number: Mono passes an array in a VARIANT as VT_DISPATCH. */
static HRESULT HighlightTextFragments(Itf *self, VARIANT fragments)
{
	char text[40];
	snprintf(text, sizeof text, "HighlightTextFragments %u", fragments.vt);
	debug(self->owner, text, NULL);
	return S_OK;
}

/* Navigate appends url after the current entry, dropping those after it; in place it replaces the
 * current entry, or appends when there is none. */
static HRESULT visit(Viewer *v, const char *name, BSTR url, int in_place)
{
	debug(v, name, url);
	if (in_place && v->count)
		bstr_free(v->history[v->current]);
	else {
		while (v->count > v->current + 1)
			bstr_free(v->history[--v->count]);
		v->history = realloc(v->history, (v->count + 1) * sizeof(BSTR));
		v->current = v->count++;
	}
	v->history[v->current] = bstr_copy(url);
	fire(v, BeforeNavigate, url);
	fire(v, StatusTextChange, url);
	fire(v, NavigateComplete, url);
	return S_OK;
}

static HRESULT Navigate(Itf *self, BSTR url) { return visit(self->owner, "Navigate", url, 0); }
static HRESULT NavigateInPlace(Itf *self, BSTR url) { return visit(self->owner, "NavigateInPlace", url, 1); }

static int can_back(Viewer *v) { return v->current > 0; }
static int can_forward(Viewer *v) { return v->current + 1 < v->count; }
static int can_page_down(Viewer *v) { (void)v; return 0; /* every page stands on one screen */ }

static HRESULT CanBack(Itf *self, VARIANT_BOOL *result) { *result = can_back(self->owner) ? -1 : 0; return S_OK; }
static HRESULT CanForward(Itf *self, VARIANT_BOOL *result) { *result = can_forward(self->owner) ? -1 : 0; return S_OK; }
static HRESULT CanPageDown(Itf *self, VARIANT_BOOL *result) { *result = can_page_down(self->owner) ? -1 : 0; return S_OK; }

/* GoBack and GoForward: one entry by step, where the history allows it. */
static HRESULT move(Viewer *v, const char *name, int allowed, int step)
{
	debug(v, name, NULL);
	if (allowed) {
		v->current += step;
		fire(v, NavigateComplete, v->history[v->current]);
	}
	return S_OK;
}

static HRESULT GoBack(Itf *self) { return move(self->owner, "GoBack", can_back(self->owner), -1); }
static HRESULT GoForward(Itf *self) { return move(self->owner, "GoForward", can_forward(self->owner), 1); }

static HRESULT CloseEventSink(Itf *self)
{
	debug(self->owner, "CloseEventSink", NULL);
	self->owner->closed = 1;
	return S_OK;
}

static HRESULT FindInPage(Itf *self) { debug(self->owner, "FindInPage", NULL); return S_OK; }
static HRESULT ViewSource(Itf *self) { debug(self->owner, "ViewSource", NULL); return S_OK; }

static HRESULT PageDown(Itf *self)
{
	Viewer *v = self->owner;
	debug(v, "PageDown", NULL);
	if (!can_page_down(v))
		fire(v, SpaceToNextDocument, NULL);
	return S_OK;
}

/* The commands are the viewer's own methods; one with no question can always run. */
static const struct { const char *name; HRESULT (*run)(Itf *); int (*can)(Viewer *); } commands[] = {
	{"GoBack", GoBack, can_back}, {"GoForward", GoForward, can_forward}, {"PageDown", PageDown, can_page_down},
	{"FindInPage", FindInPage, NULL}, {"ViewSource", ViewSource, NULL}};

static int command_index(BSTR name)
{
	int i;
	for (i = 0; i < (int)(sizeof commands / sizeof commands[0]); i++)
		if (bstr_len(name) == (int)strlen(commands[i].name) && bstr_find(name, commands[i].name, 0) == 0)
			return i;
	return -1;
}

static HRESULT CanExecuteCommand(Itf *self, BSTR name, VARIANT_BOOL *result)
{
	int i = command_index(name);
	*result = i >= 0 && (!commands[i].can || commands[i].can(self->owner)) ? -1 : 0;
	return S_OK;
}

static HRESULT ExecuteCommand(Itf *self, BSTR name)
{
	int i = command_index(name);
	debug(self->owner, "ExecuteCommand", name);
	return i >= 0 ? commands[i].run(self) : S_OK;
}

static HRESULT get_AmbientDLControl(Itf *self, int32_t *result)
{
	(void)self;
	*result = DLCTL_DLIMAGES | DLCTL_VIDEOS | DLCTL_BGSOUNDS;
	return S_OK;
}

static HRESULT FindConnectionPoint(Itf *self, const GUID *iid, void **point)
{
	if (!guid_is(iid, &IID_Events)) {
		*point = NULL;
		return CONNECT_E_NOCONNECTION;
	}
	return QueryInterface(self, &IID_IConnectionPoint, point);
}

static HRESULT Advise(Itf *self, void *sink, uint32_t *cookie)
{
	Viewer *v = self->owner;
	(*(IUnknownVtbl **)sink)->AddRef(sink);
	v->sinks = realloc(v->sinks, (v->sink_count + 1) * sizeof(Sink));
	v->sinks[v->sink_count].cookie = *cookie = ++v->next_cookie;
	v->sinks[v->sink_count++].unk = sink;
	return S_OK;
}

static HRESULT Unadvise(Itf *self, uint32_t cookie)
{
	Viewer *v = self->owner;
	int i;
	for (i = 0; i < v->sink_count; i++)
		if (v->sinks[i].cookie == cookie) {
			void *sink = v->sinks[i].unk;
			memmove(v->sinks + i, v->sinks + i + 1, (--v->sink_count - i) * sizeof(Sink));
			(*(IUnknownVtbl **)sink)->Release(sink);
			return S_OK;
		}
	return CONNECT_E_NOCONNECTION;
}

/* IIEBrowserCtl: IUnknown's 3 slots, IDispatch's 4, then its members in declared order. */
static void *ctl_vtbl[] = {QueryInterface, AddRef, Release, NotImplemented, NotImplemented, NotImplemented,
	NotImplemented, ShowHTML, FindTextW, HighlightTextFragments, Navigate, GoBack, CanBack, GoForward,
	CanForward, CloseEventSink, FindInPage, CanExecuteCommand, ExecuteCommand, PageDown, CanPageDown,
	ViewSource, NavigateInPlace, get_AmbientDLControl};
static void *container_vtbl[] = {QueryInterface, AddRef, Release, NotImplemented, FindConnectionPoint};
static void *point_vtbl[] = {QueryInterface, AddRef, Release, NotImplemented, NotImplemented, Advise, Unadvise,
	NotImplemented};

HRESULT CoCreateInstance(const GUID *clsid, void *outer, uint32_t context, const GUID *iid, void **out)
{
	Viewer *v;
	HRESULT result;
	(void)outer;
	(void)context;
	if (!guid_is(clsid, &CLSID_Viewer)) {
		*out = NULL;
		return REGDB_E_CLASSNOTREG;
	}
	v = calloc(1, sizeof(Viewer));
	v->ctl = (Itf){ctl_vtbl, v};
	v->container = (Itf){container_vtbl, v};
	v->point = (Itf){point_vtbl, v};
	v->refs = 1;
	result = QueryInterface(&v->ctl, iid, out);
	Release(&v->ctl);
	return result;
}
