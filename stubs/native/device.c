/*
 * Stand-in for WSiOSDevice.dll (the phone library; libWSiOSDevice.so, which Mono loads for
 * "WSiOSDevice.dll"). It simulates one phone, described by the text file that the environment
 * variable SIM_DEVICE names: Key=Value lines, '#' at a line's start makes a comment (see
 * sample-device.txt). The file is read again at each subscription and each AMDeviceCopyValue.
 *  - Mode = normal | recovery | dfu | restore. A normal (and a restore) device is reported to the
 *    AMDeviceNotificationSubscribe callback, the other modes to the restorable-device callback;
 *    each subscription reports on its own thread, shortly after it starts, and Disconnect = s
 *    reports the removal s seconds after the start.
 *  - The mode getters answer ECID, ChipID, BoardID and ProductID (USB id) from the file; the numeric
 *    product type that the restore modes report is ChipID << 8 | BoardID (conf.xml's ProductCode).
 *  - AMDeviceCopyValue answers every key of the file as a CFString (UniqueChipID: the ECID as a
 *    number; no key: all of them as a dictionary); AMDeviceSetValue stores values over them.
 *  - Services start (com.apple.afc2 only with Jailbroken=true); a service is one end of a socketpair; a thread at the other end reads the framed
 *    property lists (4-byte big-endian length, then the plist) and answers them:
 *    a DLMessagePing comes back as it was sent, DLMessageDisconnect closes.
 *  - The AFC calls work on the folder that Folder names.
 */
#include <dirent.h>
#include <errno.h>
#include <fcntl.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>
#include <arpa/inet.h>
#include <sys/socket.h>
#include <sys/stat.h>
#include <sys/statvfs.h>
#include "cf.h"

enum { MODE_NORMAL, MODE_RECOVERY, MODE_DFU, MODE_RESTORE };

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static plist_t file_values;   /* the description file: key -> string */
static plist_t set_values;    /* "domain/key" -> value stored by AMDeviceSetValue */

/* the mux device, laid out as the program's AMDDevice; the restore-mode views are bare handles */
static struct { char unk1[16]; int32_t product_id; void *id; int32_t u1, u2; void *lockdown_conn; } device;
static char restorable, dfu_device, recovery_device;

static char *trim(char *s)
{
  char *e;
  while (*s == ' ' || *s == '\t') s++;
  e = s + strlen(s);
  while (e > s && (e[-1] == ' ' || e[-1] == '\t' || e[-1] == '\r' || e[-1] == '\n')) *--e = 0;
  return s;
}

/* reads SIM_DEVICE again; the caller holds the lock */
static void load_file(void)
{
  const char *path = getenv("SIM_DEVICE");
  FILE *f = path ? fopen(path, "r") : NULL;
  char line[2048];
  if (file_values) plist_free(file_values);
  file_values = plist_new_dict();
  while (f && fgets(line, sizeof line, f)) {
    char *key = trim(line), *eq = strchr(key, '=');
    if (*key == '#' || !eq) continue;
    *eq = 0;
    if (*trim(key)) plist_dict_set_item(file_values, trim(key), plist_new_string(trim(eq + 1)));
  }
  if (f) fclose(f);
}

/* the caller holds the lock */
static const char *text(const char *key)
{
  plist_t v = file_values ? plist_dict_get_item(file_values, key) : NULL;
  return v ? plist_get_string_ptr(v, NULL) : "";
}

static uint64_t number(const char *key)
{
  uint64_t n;
  pthread_mutex_lock(&lock);
  n = strtoull(text(key), NULL, 0);
  pthread_mutex_unlock(&lock);
  return n;
}

static uint32_t product_type(void)
{
  return (uint32_t)(number("ChipID") << 8 | number("BoardID"));
}

static int mode(void)
{
  int m = MODE_NORMAL;
  pthread_mutex_lock(&lock);
  if (!strcmp(text("Mode"), "recovery")) m = MODE_RECOVERY;
  else if (!strcmp(text("Mode"), "dfu")) m = MODE_DFU;
  else if (!strcmp(text("Mode"), "restore")) m = MODE_RESTORE;
  pthread_mutex_unlock(&lock);
  return m;
}

/* ---- notifications ---- */

typedef struct __attribute__((packed)) { void *dev; int32_t msg; } notify_info;  /* 1 connected, 2 disconnected */
typedef void (*mux_callback)(notify_info *info);
typedef void (*restore_callback)(void *device, int type, void *user);  /* type 0 added, 1 removed */
typedef struct { mux_callback mux; restore_callback restore; void *user; volatile int cancelled; } subscription;

static void report(subscription *s, int m, int removed)
{
  if (s->cancelled) return;
  if (s->mux && (m == MODE_NORMAL || m == MODE_RESTORE)) {
    notify_info info = { &device, removed ? 2 : 1 };
    s->mux(&info);
  }
  if (s->restore && m != MODE_NORMAL) s->restore(&restorable, removed, s->user);
}

static void *notify_thread(void *arg)
{
  subscription *s = arg;
  struct timespec start;
  int m, present;
  double after;
  clock_gettime(CLOCK_MONOTONIC, &start);
  pthread_mutex_lock(&lock);
  load_file();
  present = getenv("SIM_DEVICE") && plist_dict_get_size(file_values) > 0;
  after = *text("Disconnect") ? atof(text("Disconnect")) : -1;
  pthread_mutex_unlock(&lock);
  if (!present) return NULL;
  m = mode();
  device.product_id = (int32_t)number("ProductID");
  usleep(300 * 1000);  /* like the real library: after the subscribing call has returned */
  report(s, m, 0);
  if (after < 0) return NULL;
  /* until the deadline: signals (Mono's garbage collector) cut a sleep short */
  start.tv_sec += (time_t)after;
  start.tv_nsec += (long)((after - (time_t)after) * 1e9);
  if (start.tv_nsec >= 1000000000) { start.tv_sec++; start.tv_nsec -= 1000000000; }
  while (clock_nanosleep(CLOCK_MONOTONIC, TIMER_ABSTIME, &start, NULL) == EINTR) ;
  report(s, m, 1);
  return NULL;
}

static subscription *subscribe(mux_callback mux, restore_callback restore, void *user)
{
  subscription *s = calloc(1, sizeof *s);  /* kept: the thread may still hold it */
  pthread_t t;
  s->mux = mux;
  s->restore = restore;
  s->user = user;
  pthread_create(&t, NULL, notify_thread, s);
  pthread_detach(t);
  return s;
}

int AMDeviceNotificationSubscribe(mux_callback callback, uint32_t u1, uint32_t u2, uint32_t u3, void **notification)
{
  *notification = subscribe(callback, NULL, NULL);
  return 0;
}

int AMDeviceNotificationUnsubscribe(subscription *s)
{
  if (s) s->cancelled = 1;
  return 0;
}

int AMRestorableDeviceRegisterForNotifications(restore_callback callback, void *user, void **notification)
{
  *notification = subscribe(NULL, callback, user);
  return 0;
}

int AMRestorableDeviceUnregisterForNotifications(subscription *s)
{
  return AMDeviceNotificationUnsubscribe(s);
}

/* ---- restore-mode getters ---- */

/* 0 DFU, 1 recovery, 3 system recovery (the state IOSDeviceManager tests), 4 normal */
int AMRestorableDeviceGetState(void *dev)
{
  static const int states[] = { 4, 1, 0, 3 };
  return states[mode()];
}

int AMRestorableDeviceGetProductID(void *dev)
{
  static const int defaults[] = { 0x12a8, 0x1281, 0x1227, 0x12a8 };
  int id = (int)number("ProductID");
  return id ? id : defaults[mode()];
}

void *AMRestorableDeviceGetDFUModeDevice(void *dev) { return mode() == MODE_DFU ? &dfu_device : NULL; }
void *AMRestorableDeviceGetRecoveryModeDevice(void *dev) { return mode() == MODE_RECOVERY ? &recovery_device : NULL; }
int64_t AMRestorableDeviceGetECID(void *dev) { return (int64_t)number("ECID"); }
uint32_t AMRestorableDeviceGetProductType(void *dev) { return product_type(); }
uint64_t AMDFUModeDeviceGetECID(void *dev) { return number("ECID"); }
uint32_t AMDFUModeDeviceGetChipID(void *dev) { return (uint32_t)number("ChipID"); }
uint32_t AMDFUModeDeviceGetBoardID(void *dev) { return (uint32_t)number("BoardID"); }
uint32_t AMDFUModeDeviceGetProductType(void *dev) { return product_type(); }
uint16_t AMDFUModeDeviceGetProductID(void *dev) { return (uint16_t)AMRestorableDeviceGetProductID(dev); }
uint64_t AMRecoveryModeDeviceGetECID(void *dev) { return number("ECID"); }
uint32_t AMRecoveryModeDeviceGetChipID(void *dev) { return (uint32_t)number("ChipID"); }
uint32_t AMRecoveryModeDeviceGetBoardID(void *dev) { return (uint32_t)number("BoardID"); }
uint32_t AMRecoveryModeDeviceGetProductType(void *dev) { return product_type(); }

/* ---- the normal-mode device ---- */

int AMDeviceConnect(void *dev) { return 0; }
int AMDeviceDisconnect(void *dev) { return 0; }
int AMDeviceIsPaired(void *dev) { return 1; }
int AMDeviceValidatePairing(void *dev) { return 0; }
int AMDevicePair(void *dev) { return 0; }
int AMDeviceStartSession(void *dev) { return 0; }
int AMDeviceStopSession(void *dev) { return 0; }
int AMDeviceRetain(void *dev) { return 0; }
int AMDeviceRelease(void *dev) { return 0; }
int AMSInitialize(void) { return 0; }

static void stored_key(const void *domain, const void *key, char *out, size_t size)
{
  snprintf(out, size, "%s/%s", domain ? ((const cfobj *)domain)->text : "", key ? ((const cfobj *)key)->text : "");
}

const void *AMDeviceCopyValue(void *dev, const void *domain, const void *key)
{
  char name[512];
  plist_t value = NULL;
  stored_key(domain, key, name, sizeof name);
  pthread_mutex_lock(&lock);
  load_file();
  if (set_values && plist_dict_get_item(set_values, name)) {
    value = plist_copy(plist_dict_get_item(set_values, name));
  } else if (!domain && !key) {
    value = plist_copy(file_values);
  } else if (!domain) {
    const char *k = ((const cfobj *)key)->text;
    if (plist_dict_get_item(file_values, k)) value = plist_copy(plist_dict_get_item(file_values, k));
    else if (!strcmp(k, "UniqueChipID") && *text("ECID")) value = plist_new_uint(strtoull(text("ECID"), NULL, 0));
  }
  pthread_mutex_unlock(&lock);
  return cf_wrap(value);
}

int AMDeviceSetValue(void *dev, const void *domain, const void *key, const void *value)
{
  char name[512];
  if (!cf_node(value)) return 1;
  stored_key(domain, key, name, sizeof name);
  pthread_mutex_lock(&lock);
  if (!set_values) set_values = plist_new_dict();
  plist_dict_set_item(set_values, name, plist_copy(cf_node(value)));
  pthread_mutex_unlock(&lock);
  return 0;
}

/* ---- services ---- */

static int read_full(int fd, void *buf, size_t len)
{
  while (len > 0) {
    ssize_t n = recv(fd, buf, len, 0);
    if (n <= 0) return -1;
    buf = (char *)buf + n;
    len -= n;
  }
  return 0;
}

static int send_plist(int fd, plist_t reply)
{
  char *bin = NULL;
  uint32_t len = 0, be;
  int ok;
  plist_to_bin(reply, &bin, &len);
  be = htonl(len);
  ok = send(fd, &be, 4, MSG_NOSIGNAL) == 4 && send(fd, bin, len, MSG_NOSIGNAL) == (ssize_t)len;
  plist_to_bin_free(bin);
  return ok ? 0 : -1;
}

/* DeviceLink messages are arrays whose first item names the message */
static plist_t answer(plist_t msg)
{
  plist_t first = msg && plist_get_node_type(msg) == PLIST_ARRAY ? plist_array_get_item(msg, 0) : NULL, reply;
  if (first && !plist_string_val_compare(first, "DLMessagePing")) return plist_copy(msg);
  if (first && !plist_string_val_compare(first, "DLMessageDisconnect")) return NULL;
  reply = plist_new_dict();
  plist_dict_set_item(reply, "Error", plist_new_string(msg ? "UnknownMessage" : "InvalidPlist"));
  return reply;
}

static void *serve(void *arg)
{
  int fd = (int)(intptr_t)arg;
  for (;;) {
    uint32_t be, len;
    char *buf;
    plist_t msg = NULL, reply;
    if (read_full(fd, &be, 4)) break;
    len = ntohl(be);
    buf = malloc(len ? len : 1);
    if (read_full(fd, buf, len)) { free(buf); break; }
    plist_from_memory(buf, len, &msg);
    free(buf);
    reply = answer(msg);
    if (msg) plist_free(msg);
    if (!reply) break;
    len = send_plist(fd, reply);
    plist_free(reply);
    if (len) break;
  }
  close(fd);
  return NULL;
}

/* returns the near end of a new socketpair, served by a thread */
static int start_service(void)
{
  int sv[2];
  pthread_t t;
  if (socketpair(AF_UNIX, SOCK_STREAM, 0, sv)) return -1;
  pthread_create(&t, NULL, serve, (void *)(intptr_t)sv[1]);
  pthread_detach(t);
  return sv[0];
}

/* afc2 is offered by jailbroken phones only */
static int offers(const void *name)
{
  int ok;
  if (strcmp(((const cfobj *)name)->text, "com.apple.afc2")) return 1;
  pthread_mutex_lock(&lock);
  ok = !strcmp(text("Jailbroken"), "true");
  pthread_mutex_unlock(&lock);
  return ok;
}

typedef struct { int socket; } service_connection;

int64_t AMDeviceSecureStartService(void *dev, const void *name, void *unknown, service_connection **conn)
{
  int fd = dev && name && offers(name) ? start_service() : -1;
  if (fd < 0) return 1;
  *conn = malloc(sizeof **conn);
  (*conn)->socket = fd;
  return 0;
}

void *AMDServiceConnectionGetSocket(service_connection *conn)
{
  return conn ? (void *)(intptr_t)conn->socket : NULL;
}

int AMDeviceStartService(void *dev, const void *name, void **handle, void *unknown)
{
  int fd = dev && name && offers(name) ? start_service() : -1;
  if (fd < 0) return 1;
  *handle = (void *)(intptr_t)fd;
  return 0;
}

/* ---- AFC over the device's folder ---- */

typedef struct { char root[1024]; } afc_connection;
typedef struct { int count, next; char *items[16]; } key_values;  /* key, value, key, value ... */

static int afc_error(void) { return errno == ENOENT ? 8 : 1; }

static void full_path(afc_connection *c, const char *path, char *out)
{
  snprintf(out, 2048, "%s/%s", c->root, path + (*path == '/'));
}

int AFCConnectionOpen(void *socket, uint32_t timeout, afc_connection **conn)
{
  afc_connection *c = calloc(1, sizeof *c);
  pthread_mutex_lock(&lock);
  load_file();
  snprintf(c->root, sizeof c->root, "%s", text("Folder"));
  pthread_mutex_unlock(&lock);
  if (!*c->root) { free(c); return 1; }
  *conn = c;
  return 0;
}

int AFCConnectionClose(afc_connection *conn) { free(conn); return 0; }

int AFCDirectoryOpen(afc_connection *conn, const char *path, DIR **dir)
{
  char full[2048];
  full_path(conn, path, full);
  *dir = opendir(full);
  return *dir ? 0 : afc_error();
}

int AFCDirectoryRead(afc_connection *conn, DIR *dir, char **dirent)
{
  struct dirent *e = readdir(dir);
  *dirent = e ? e->d_name : NULL;
  return 0;
}

int AFCDirectoryClose(afc_connection *conn, DIR *dir) { closedir(dir); return 0; }

int AFCDirectoryCreate(afc_connection *conn, const char *path)
{
  char full[2048];
  full_path(conn, path, full);
  return mkdir(full, 0755) == 0 || errno == EEXIST ? 0 : afc_error();
}

int AFCRemovePath(afc_connection *conn, const char *path)
{
  char full[2048];
  full_path(conn, path, full);
  return remove(full) == 0 ? 0 : afc_error();
}

/* modes 1 r, 2 r+, 3 w, 4 w+, 5 a, 6 a+ */
int AFCFileRefOpen(afc_connection *conn, const char *path, int mode, int unknown, int64_t *handle)
{
  static const int flags[] = { O_RDONLY, O_RDONLY, O_RDWR, O_WRONLY | O_CREAT | O_TRUNC, O_RDWR | O_CREAT | O_TRUNC,
                               O_WRONLY | O_CREAT | O_APPEND, O_RDWR | O_CREAT | O_APPEND };
  char full[2048];
  int fd;
  full_path(conn, path, full);
  fd = open(full, flags[mode >= 1 && mode <= 6 ? mode : 0], 0644);
  if (fd < 0) return afc_error();
  *handle = fd;
  return 0;
}

int AFCFileRefRead(afc_connection *conn, int64_t handle, void *buffer, uint32_t *len)
{
  ssize_t n = read((int)handle, buffer, *len);
  *len = n > 0 ? (uint32_t)n : 0;
  return n < 0 ? 1 : 0;
}

int AFCFileRefWrite(afc_connection *conn, int64_t handle, const void *buffer, int len)
{
  while (len > 0) {
    ssize_t n = write((int)handle, buffer, len);
    if (n <= 0) return 1;
    buffer = (const char *)buffer + n;
    len -= n;
  }
  return 0;
}

int AFCFileRefClose(afc_connection *conn, int64_t handle) { return close((int)handle) ? 1 : 0; }
int AFCFlushData(afc_connection *conn, int64_t handle) { return fsync((int)handle) ? 1 : 0; }

static void add_pair(key_values *kv, const char *key, const char *fmt, unsigned long long value)
{
  char buf[64];
  snprintf(buf, sizeof buf, fmt, value);
  kv->items[kv->count++] = strdup(key);
  kv->items[kv->count++] = strdup(buf);
}

int AFCFileInfoOpen(afc_connection *conn, const char *path, key_values **info)
{
  char full[2048];
  struct stat st;
  key_values *kv;
  full_path(conn, path, full);
  if (lstat(full, &st)) return afc_error();
  kv = calloc(1, sizeof *kv);
  add_pair(kv, "st_size", "%llu", st.st_size);
  add_pair(kv, "st_blocks", "%llu", st.st_blocks);
  add_pair(kv, "st_nlink", "%llu", st.st_nlink);
  add_pair(kv, "st_ifmt", S_ISDIR(st.st_mode) ? "S_IFDIR" : S_ISLNK(st.st_mode) ? "S_IFLNK" : "S_IFREG", 0);
  add_pair(kv, "st_mtime", "%llu", st.st_mtime * 1000000000ULL);
  *info = kv;
  return 0;
}

int AFCDeviceInfoOpen(afc_connection *conn, key_values **info)
{
  struct statvfs fs;
  key_values *kv;
  if (statvfs(conn->root, &fs)) return afc_error();
  kv = calloc(1, sizeof *kv);
  pthread_mutex_lock(&lock);
  kv->items[kv->count++] = strdup("Model");
  kv->items[kv->count++] = strdup(text("ProductType"));
  pthread_mutex_unlock(&lock);
  add_pair(kv, "FSTotalBytes", "%llu", (unsigned long long)fs.f_blocks * fs.f_frsize);
  add_pair(kv, "FSFreeBytes", "%llu", (unsigned long long)fs.f_bavail * fs.f_frsize);
  add_pair(kv, "FSBlockSize", "%llu", fs.f_bsize);
  *info = kv;
  return 0;
}

int AFCKeyValueRead(key_values *kv, char **key, char **value)
{
  *key = *value = NULL;
  if (kv->next < kv->count) {
    *key = kv->items[kv->next++];
    *value = kv->items[kv->next++];
  }
  return 0;
}

int AFCKeyValueClose(key_values *kv)
{
  while (kv->count > 0) free(kv->items[--kv->count]);
  free(kv);
  return 0;
}
