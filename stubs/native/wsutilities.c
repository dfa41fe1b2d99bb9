/*
 * Stand-in for WSUtilities.dll (customer settings reader and URL opener used by CustomizeClient).
 * Built as libWSUtilities.so, which Mono loads for DllImport("WSUtilities.dll").
 *
 * Mono on Linux marshals CustomizeClient's [MarshalAs(UnmanagedType.LPTStr)] strings (and the
 * StringBuilder) as UTF-8 char*, whatever the CharSet; sizes are in characters, `long` is 64-bit.
 *
 * The settings file (customize.xml beside the exe) in its plainest form:
 *   <Customize>
 *     <Default>                          values for every language
 *       <Setting Name="EnableAD">true</Setting>
 *       <URL Name="HomePage">http://...</URL>
 *     </Default>
 *     <Language Name="DEU">              values for one LanguageCode; they win over <Default>
 *       <Setting Name="PID">1284</Setting>
 *     </Language>
 *   </Customize>
 * Names compare without case. Text may use &amp; &lt; &gt; &quot; &apos;.
 *
 * WSOpenURLW appends the URL, one a line, to the file that OPENURL_LOG names (if set) and hands
 * it to xdg-open (if present).
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <spawn.h>
#include <sys/wait.h>

extern char **environ;

typedef struct {
	char *lang;     /* "" for <Default> */
	char *kind;     /* Setting or URL */
	char *name;
	char *value;
} Entry;

static Entry *entries;
static int entryCount;

static void clear_entries(void)
{
	int i;
	for (i = 0; i < entryCount; i++) {
		free(entries[i].lang);
		free(entries[i].kind);
		free(entries[i].name);
		free(entries[i].value);
	}
	free(entries);
	entries = NULL;
	entryCount = 0;
}

/* text between p and end, with the XML entities decoded */
static char *decode(const char *p, const char *end)
{
	static const char *ent[][2] = { { "&amp;", "&" }, { "&lt;", "<" }, { "&gt;", ">" }, { "&quot;", "\"" }, { "&apos;", "'" } };
	char *out = malloc(end - p + 1), *o = out;
	int i;
	while (p < end) {
		for (i = 0; i < 5; i++) {
			size_t n = strlen(ent[i][0]);
			if ((size_t)(end - p) >= n && strncmp(p, ent[i][0], n) == 0) {
				*o++ = ent[i][1][0];
				p += n;
				break;
			}
		}
		if (i == 5)
			*o++ = *p++;
	}
	*o = 0;
	return out;
}

/* value of attribute Name="..." inside the tag that starts at tag and ends at end */
static char *name_attr(const char *tag, const char *end)
{
	const char *p = tag, *q;
	while ((p = strstr(p, "Name=")) != NULL && p < end) {
		char quote = p[5];
		if (quote == '"' || quote == '\'') {
			q = strchr(p + 6, quote);
			if (q != NULL && q < end)
				return decode(p + 6, q);
		}
		p += 5;
	}
	return NULL;
}

static int parse(const char *text)
{
	const char *p = text, *end, *close;
	char *lang = NULL;
	while ((p = strchr(p, '<')) != NULL) {
		if (strncmp(p, "<!--", 4) == 0) {
			end = strstr(p, "-->");
			if (end == NULL)
				return 0;
			p = end + 3;
			continue;
		}
		end = strchr(p, '>');
		if (end == NULL)
			return 0;
		if (strncmp(p, "<Language", 9) == 0 || strncmp(p, "<Default", 8) == 0) {
			free(lang);
			lang = p[1] == 'L' ? name_attr(p, end) : strdup("");
			if (lang == NULL)
				lang = strdup("");
		} else if (strncmp(p, "</Language", 10) == 0 || strncmp(p, "</Default", 9) == 0) {
			free(lang);
			lang = NULL;
		} else if (lang != NULL && (strncmp(p, "<Setting", 8) == 0 || strncmp(p, "<URL", 4) == 0)) {
			Entry e;
			e.kind = strdup(p[1] == 'S' ? "Setting" : "URL");
			e.name = name_attr(p, end);
			if (end[-1] == '/') {
				e.value = strdup("");
			} else {
				close = strstr(end + 1, "</");
				if (close == NULL)
					close = end + 1 + strlen(end + 1);
				e.value = decode(end + 1, close);
			}
			e.lang = strdup(lang);
			if (e.name == NULL) {
				free(e.kind); free(e.value); free(e.lang);
			} else {
				entries = realloc(entries, (entryCount + 1) * sizeof(Entry));
				entries[entryCount++] = e;
			}
		}
		p = end + 1;
	}
	free(lang);
	return 1;
}

int LoadCustomizeXMLFileW(const char *fileName)
{
	FILE *f;
	long size;
	char *text;
	int ok;
	if (fileName == NULL || (f = fopen(fileName, "rb")) == NULL)
		return 0;
	fseek(f, 0, SEEK_END);
	size = ftell(f);
	fseek(f, 0, SEEK_SET);
	text = malloc(size + 1);
	size = (long)fread(text, 1, size, f);
	text[size] = 0;
	fclose(f);
	clear_entries();
	ok = parse(text) && strstr(text, "<Customize") != NULL;
	free(text);
	return ok;
}

/* the language's own entry, else the <Default> one */
static Entry *find(const char *name, const char *language)
{
	Entry *fallback = NULL;
	int i;
	if (name == NULL)
		return NULL;
	for (i = 0; i < entryCount; i++) {
		if (strcasecmp(entries[i].name, name) != 0)
			continue;
		if (language != NULL && strcasecmp(entries[i].lang, language) == 0)
			return &entries[i];
		if (entries[i].lang[0] == 0 && fallback == NULL)
			fallback = &entries[i];
	}
	return fallback;
}

/* copies src into a buffer of size chars, cut at a whole UTF-8 character */
static void copy_out(char *dst, const char *src, long size)
{
	long n = (long)strlen(src);
	if (dst == NULL || size <= 0)
		return;
	if (n > size - 1) {
		n = size - 1;
		while (n > 0 && ((unsigned char)src[n] & 0xC0) == 0x80)
			n--;
	}
	memcpy(dst, src, n);
	dst[n] = 0;
}

int ReadCustomizeInfoW(const char *name, const char *language, char *value, long valueSize, char *type, long typeSize)
{
	Entry *e = find(name, language);
	if (e == NULL)
		return 0;
	copy_out(value, e->value, valueSize);
	copy_out(type, e->kind, typeSize);
	return 1;
}

int ReadCustomizeBoolInfoW(const char *name, const char *language)
{
	Entry *e = find(name, language);
	return e != NULL && (strcasecmp(e->value, "true") == 0 || strcmp(e->value, "1") == 0);
}

/* enumeratorType: 0 language names, 1 setting names, 2 URL names (of the language, with <Default>'s) */
typedef struct {
	int type;
	char *language;
	int next;
} Enumerator;

void *CustomizeNameEnumeratorW(int enumeratorType, const char *valueType, const char *language)
{
	Enumerator *en = calloc(1, sizeof(Enumerator));
	(void)valueType;
	en->type = enumeratorType;
	en->language = strdup(language != NULL ? language : "");
	return en;
}

int EnumerateCustomizeNameW(void *enumerator, char *value, long valueSize)
{
	Enumerator *en = enumerator;
	int i, j;
	if (en == NULL)
		return 0;
	while ((i = en->next++) < entryCount) {
		Entry *e = &entries[i];
		const char *item = en->type == 0 ? e->lang : e->name;
		if (en->type == 0 && e->lang[0] == 0)
			continue;
		if (en->type != 0 && (strcmp(e->kind, en->type == 1 ? "Setting" : "URL") != 0
			|| (e->lang[0] != 0 && strcasecmp(e->lang, en->language) != 0)))
			continue;
		for (j = 0; j < i; j++) {    /* each name once */
			const char *seen = en->type == 0 ? entries[j].lang : entries[j].name;
			if (strcasecmp(seen, item) == 0 && (en->type == 0 || strcmp(entries[j].kind, e->kind) == 0))
				break;
		}
		if (j < i)
			continue;
		copy_out(value, item, valueSize);
		return 1;
	}
	return 0;
}

void ReleaseCustomizeNameEnumerator(void *enumerator)
{
	Enumerator *en = enumerator;
	if (en != NULL) {
		free(en->language);
		free(en);
	}
}

int WSOpenURLW(const char *strURL, int nOpenMode)
{
	const char *log = getenv("OPENURL_LOG");
	int handed = 0, status;
	pid_t pid;
	char *argv[] = { "sh", "-c", "command -v xdg-open >/dev/null 2>&1 || exit 1; xdg-open \"$1\" >/dev/null 2>&1 &", "sh", (char *)strURL, NULL };
	(void)nOpenMode;
	if (strURL == NULL || strURL[0] == 0)
		return 0;
	if (log != NULL && log[0] != 0) {
		FILE *f = fopen(log, "a");
		if (f != NULL) {
			fprintf(f, "%s\n", strURL);
			fclose(f);
			handed = 1;
		}
	}
	if (posix_spawn(&pid, "/bin/sh", NULL, NULL, argv, environ) == 0
		&& waitpid(pid, &status, 0) == pid && WIFEXITED(status) && WEXITSTATUS(status) == 0)
		handed = 1;
	return handed;
}
