/*
 * Stand-in for CoreFoundation.dll: the object layout shared by libCoreFoundation.so and
 * libWSiOSDevice.so. Every CF object holds one libplist value; a CFString also keeps its UTF-8
 * text at byte offset 9, where AppleMobileDeviceAPI's CFStringRefToString reads it.
 */
#ifndef CF_STANDIN_H
#define CF_STANDIN_H
#include <stdint.h>
#include <plist/plist.h>

/* CFGetTypeID values (CFType.Type / CFTypes in the program) */
enum { CF_ARRAY = 0, CF_BOOLEAN = 1, CF_DATA = 2, CF_NUMBER = 3, CF_DICTIONARY = 4, CF_STRING = 5, CF_DATE = 6 };

typedef struct __attribute__((packed)) cfobj {
  uint8_t type;   /* 0: type id */
  plist_t node;   /* 1: the value, owned by the object */
  char text[];    /* 9: CFString text */
} cfobj;

/* wraps a libplist value (takes ownership) / the value behind a CF reference */
const void *cf_wrap(plist_t node);
plist_t cf_node(const void *ref);
#endif
