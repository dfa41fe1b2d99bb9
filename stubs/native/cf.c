/*
 * Stand-in for CoreFoundation.dll (libCoreFoundation.so, loaded by Mono for "CoreFoundation.dll").
 * Real property-list work over Debian's libplist: CF objects wrap libplist values (layout in cf.h).
 * Implements the calls of CFLibrary and AppleMobileDeviceAPI's __CFStringMakeConstantString. CFIndex is 64-bit.
 */
#include <stdlib.h>
#include <string.h>
#include "cf.h"

typedef long CFIndex;
typedef struct { CFIndex location; CFIndex length; } CFRange;
enum { kCFPropertyListXMLFormat = 100, kCFPropertyListBinaryFormat = 200 };

static cfobj true_obj = { CF_BOOLEAN, NULL }, false_obj = { CF_BOOLEAN, NULL };
const void *kCFBooleanTrue = &true_obj;
const void *kCFBooleanFalse = &false_obj;

__attribute__((constructor)) static void init_constants(void)
{
  true_obj.node = plist_new_bool(1);
  false_obj.node = plist_new_bool(0);
}

static int type_of(plist_t node)
{
  switch (plist_get_node_type(node)) {
  case PLIST_ARRAY: return CF_ARRAY;
  case PLIST_BOOLEAN: return CF_BOOLEAN;
  case PLIST_DATA: return CF_DATA;
  case PLIST_UINT: case PLIST_REAL: case PLIST_UID: return CF_NUMBER;
  case PLIST_DICT: return CF_DICTIONARY;
  case PLIST_DATE: return CF_DATE;
  default: return CF_STRING;
  }
}

const void *cf_wrap(plist_t node)
{
  if (!node) return NULL;
  int type = type_of(node);
  char *text = NULL;
  if (type == CF_STRING) {
    if (plist_get_node_type(node) == PLIST_KEY) plist_get_key_val(node, &text);
    else plist_get_string_val(node, &text);
  }
  size_t len = text ? strlen(text) : 0;
  cfobj *o = calloc(1, sizeof(cfobj) + len + 1);
  o->type = type;
  o->node = node;
  if (text) memcpy(o->text, text, len);
  free(text);
  return o;
}

plist_t cf_node(const void *ref)
{
  return ref ? ((const cfobj *)ref)->node : NULL;
}

void CFRelease(const void *ref)
{
  if (!ref || ref == kCFBooleanTrue || ref == kCFBooleanFalse) return;
  plist_free(((cfobj *)ref)->node);
  free((void *)ref);
}

CFIndex CFGetTypeID(const void *ref)
{
  return ((const cfobj *)ref)->type;
}

/* AppleMobileDeviceAPI hands the UTF-8 bytes of the string */
const void *__CFStringMakeConstantString(const char *cstr)
{
  return cf_wrap(plist_new_string(cstr));
}

const void *CFDataCreate(const void *allocator, const uint8_t *bytes, CFIndex length)
{
  return cf_wrap(plist_new_data((const char *)bytes, length));
}

CFIndex CFDataGetLength(const void *data)
{
  uint64_t len = 0;
  plist_get_data_ptr(cf_node(data), &len);
  return (CFIndex)len;
}

const uint8_t *CFDataGetBytePtr(const void *data)
{
  uint64_t len = 0;
  return (const uint8_t *)plist_get_data_ptr(cf_node(data), &len);
}

void CFDataGetBytes(const void *data, CFRange range, uint8_t *buffer)
{
  memcpy(buffer, CFDataGetBytePtr(data) + range.location, range.length);
}

/* reads an XML or binary property list held in a CFData */
const void *CFPropertyListCreateWithData(const void *allocator, const void *data, unsigned long options,
    CFIndex *format, void **error)
{
  uint64_t len = 0;
  const char *bytes = plist_get_data_ptr(cf_node(data), &len);
  plist_t root = NULL;
  if (len >= 3 && !memcmp(bytes, "\xEF\xBB\xBF", 3)) {  /* UTF-8 byte order mark before XML */
    bytes += 3;
    len -= 3;
  }
  if (!bytes || len == 0) return NULL;
  plist_from_memory(bytes, (uint32_t)len, &root);
  if (root && format)
    *format = plist_is_binary(bytes, (uint32_t)len) ? kCFPropertyListBinaryFormat : kCFPropertyListXMLFormat;
  return cf_wrap(root);
}

/* writes a property list as XML or binary into a new CFData */
const void *CFPropertyListCreateData(const void *allocator, const void *plist, CFIndex format,
    unsigned long options, void **error)
{
  plist_t node = cf_node(plist);
  char *out = NULL;
  uint32_t len = 0;
  const void *data;
  if (!node) return NULL;
  if (format == kCFPropertyListBinaryFormat) plist_to_bin(node, &out, &len);
  else if (format == kCFPropertyListXMLFormat) plist_to_xml(node, &out, &len);
  if (!out) return NULL;
  data = CFDataCreate(NULL, (const uint8_t *)out, len);
  if (format == kCFPropertyListBinaryFormat) plist_to_bin_free(out);
  else plist_to_xml_free(out);
  return data;
}

const void *CFPropertyListCreateXMLData(const void *allocator, const void *plist)
{
  return CFPropertyListCreateData(allocator, plist, kCFPropertyListXMLFormat, 0, NULL);
}
