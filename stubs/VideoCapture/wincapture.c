/*
 * Stand-in for the Win32 window capture calls of user32.dll / gdi32.dll that frmCapture.PrtWindow
 * uses (GetWindowDC, ReleaseDC, GetWindowRect, CreateCompatibleDC, CreateCompatibleBitmap,
 * SelectObject, PrintWindow, DeleteDC, DeleteObject). Under Mono an HBITMAP for Bitmap.FromHbitmap is
 * a libgdiplus GpBitmap, so CreateCompatibleBitmap makes one over its own pixel buffer (DeleteObject
 * frees both), and PrintWindow copies into it the pixels that the preview stand-in drew for that
 * window (SetWindowFrame).
 */
#include <stdlib.h>
#include <string.h>

#define PixelFormat32bppARGB 0x0026200A

int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, unsigned char *scan0, void **bitmap);
int GdipDisposeImage(void *image);

typedef struct node { struct node *next; void *key; unsigned char *px; int w, h; } node;
typedef struct { void *hwnd; node *bmp; } dc;

static node *frames, *bitmaps;

static node *find(node *list, void *key)
{
	for (; list; list = list->next)
		if (list->key == key)
			return list;
	return NULL;
}

static node *add(node **list, void *key, int w, int h)
{
	node *n = calloc(1, sizeof(node));
	n->key = key;
	n->w = w;
	n->h = h;
	n->px = calloc((size_t)w * h, 4);
	n->next = *list;
	*list = n;
	return n;
}

/* 预览窗口画好一帧后交来的像素（32 位 ARGB） */
void SetWindowFrame(void *hwnd, unsigned char *scan0, int w, int h, int stride)
{
	node *f = find(frames, hwnd);
	if (f && (f->w != w || f->h != h))
		f->key = NULL, f = NULL;
	if (!f)
		f = add(&frames, hwnd, w, h);
	for (int y = 0; y < h; y++)
		memcpy(f->px + (size_t)y * w * 4, scan0 + (size_t)y * stride, (size_t)w * 4);
}

void *GetWindowDC(void *hwnd)
{
	dc *d = calloc(1, sizeof(dc));
	d->hwnd = hwnd;
	return d;
}

void *CreateCompatibleDC(void *hdc)
{
	return calloc(1, sizeof(dc));
}

int DeleteDC(void *hdc)
{
	free(hdc);
	return 1;
}

int ReleaseDC(void *hwnd, void *hdc)
{
	free(hdc);
	return 1;
}

int GetWindowRect(void *hwnd, int *rect)
{
	node *f = find(frames, hwnd);
	rect[0] = rect[1] = 0;
	rect[2] = f ? f->w : 0;
	rect[3] = f ? f->h : 0;
	return f != NULL;
}

void *CreateCompatibleBitmap(void *hdc, int w, int h)
{
	void *gp = NULL;
	if (w <= 0 || h <= 0)
		return NULL;
	node *b = add(&bitmaps, NULL, w, h);
	if (GdipCreateBitmapFromScan0(w, h, w * 4, PixelFormat32bppARGB, b->px, &gp) != 0)
		return NULL;
	b->key = gp;
	return gp;
}

int DeleteObject(void *obj)
{
	for (node **p = &bitmaps; *p; p = &(*p)->next) {
		node *b = *p;
		if (b->key == obj) {
			*p = b->next;
			GdipDisposeImage(b->key);
			free(b->px);
			free(b);
			return 1;
		}
	}
	return 0;
}

void *SelectObject(void *hdc, void *obj)
{
	dc *d = hdc;
	node *old = d->bmp;
	d->bmp = find(bitmaps, obj);
	return old ? old->key : NULL;
}

/* 把窗口的像素拷进设备上下文里选中的位图，超出位图的部分丢掉 */
int PrintWindow(void *hwnd, void *hdc, unsigned flags)
{
	dc *d = hdc;
	node *f = find(frames, hwnd), *b = d->bmp;
	if (!f || !b)
		return 0;
	int w = f->w < b->w ? f->w : b->w, h = f->h < b->h ? f->h : b->h;
	for (int y = 0; y < h; y++)
		memcpy(b->px + (size_t)y * b->w * 4, f->px + (size_t)y * f->w * 4, (size_t)w * 4);
	return 1;
}
