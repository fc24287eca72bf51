#!/usr/bin/env python3
"""Stand-in for Microsoft SQL Server, for runs and tests: TDS 7.4 over SQLite.

A small TDS server on 127.0.0.1 that hands every statement to SQLite. It speaks what
System.Data.SqlClient needs: PRELOGIN (no encryption), LOGIN7 (checked against the one user,
password and the loaded database names), SQL batches, RPC sp_executesql with parameters,
transaction-manager requests and ATTENTION. Results go back as COLMETADATA/ROW/DONE, SQLite
errors as ERROR tokens (a SqlException on the client).

    python3 tds_server.py --port PORT --user USER --password PW NAME=script.sql [NAME=more.sql ...]

Each NAME is one in-memory database, built from its T-SQL scripts in the order given (split on
GO lines and ';'). Port 0 picks a free port. "ready PORT" is printed once it listens.
Python 3 standard library only.
"""
import argparse
import datetime
import re
import socketserver
import sqlite3
import struct
import sys
import threading
import uuid

# ---------------------------------------------------------------- T-SQL text -> SQLite text
TOKEN = re.compile(r"""(?P<ws>\s+) | (?P<comment>--[^\n]*|/\*.*?\*/)
  | (?P<str>[Nn]?'(?:[^']|'')*') | (?P<ident>"(?:[^"]|"")*"|\[[^\]]*\])
  | (?P<word>[A-Za-z_@#][\w@#$]*) | (?P<num>(?:\d+\.?\d*|\.\d+)(?:[eE][-+]?\d+)?)
  | (?P<op><>|!=|<=|>=|\|\||.)""", re.X | re.S)
# Declared types in CREATE TABLE. BIT keeps its name, so results can be reported as BIT; text
# compares without case, as SQL Server's default collation does.
TYPES = dict.fromkeys(['int', 'bigint', 'smallint', 'tinyint'], 'INTEGER')
TYPES.update(dict.fromkeys(['money', 'smallmoney', 'decimal', 'numeric', 'float', 'real'], 'REAL'))
TYPES.update(dict.fromkeys(['varchar', 'nvarchar', 'char', 'nchar', 'text', 'ntext'], 'TEXT COLLATE NOCASE'))
TYPES.update(dict.fromkeys(['datetime', 'smalldatetime', 'date', 'datetime2', 'uniqueidentifier'], 'TEXT'))
TYPES['bit'] = 'BIT'
DATE_STYLES = {'112': '%Y%m%d', '101': '%m/%d/%Y', '103': '%d/%m/%Y', '120': '%Y-%m-%d %H:%M:%S',
               '23': '%Y-%m-%d'}
OPEN, CLOSE, COMMA = ('op', '('), ('op', ')'), ('op', ',')


def tokenize(sql):
    out = []
    for m in TOKEN.finditer(sql):
        kind, text = m.lastgroup, m.group()
        if kind == 'str' and text[0] in 'Nn':
            text = text[1:]                           # N'...' -> '...'
        out.append((kind, text))
    return out


def nest(tokens):
    """Parenthesised groups become nested lists (first item '(' and last ')')."""
    stack = [[]]
    for t in tokens:
        if t == OPEN:
            stack.append([t])
        elif t == CLOSE and len(stack) > 1:
            group = stack.pop()
            group.append(t)
            stack[-1].append(group)
        else:
            stack[-1].append(t)
    while len(stack) > 1:                             # unbalanced: leave it flat
        group = stack.pop()
        stack[-1].extend(group)
    return stack[0]


def flat(items):
    for x in items:
        if isinstance(x, list):
            yield from flat(x)
        else:
            yield x


def text_of(items):
    return ''.join(t for _, t in flat(items))


def sig(items, i, step):
    """Index of the next (step 1) or previous (step -1) item that is not space or comment."""
    i += step
    while 0 <= i < len(items) and not isinstance(items[i], list) and items[i][0] in ('ws', 'comment'):
        i += step
    return i if 0 <= i < len(items) else None


def word(item, *words):
    return not isinstance(item, list) and item[0] == 'word' and item[1].lower() in words


def split_args(group):
    args, cur = [], []
    for x in group[1:-1]:
        if x == COMMA:
            args.append(cur)
            cur = []
        else:
            cur.append(x)
    return args + [cur]


def convert(group, ddl):
    """CONVERT(type, x [, style]) -> strftime for a date style, else CAST."""
    args = split_args(group)
    if len(args) < 2:
        return [('word', 'convert'), rewrite(group, ddl)]
    kind = text_of(args[0]).strip().lower().split('(')[0].strip()
    x = rewrite(args[1], ddl)
    style = text_of(args[2]).strip() if len(args) > 2 else ''
    if kind in ('varchar', 'nvarchar', 'char', 'nchar') and style in DATE_STYLES:
        return [('word', 'strftime'), OPEN, ('str', "'%s'" % DATE_STYLES[style]), COMMA, *x, CLOSE]
    target = TYPES.get(kind, 'TEXT').split()[0].replace('BIT', 'INTEGER')
    return [('word', 'CAST'), OPEN, *x, ('word', ' AS ' + target), CLOSE]


def rewrite(items, ddl=False):
    """One level of a statement (a group keeps its parentheses): the rewrites the given SQL needs."""
    out, limit, i = [], None, 0
    is_group = bool(items) and items[0] == OPEN
    while i < len(items):
        x = items[i]
        nxt, prv = sig(items, i, 1), sig(items, i, -1)
        if isinstance(x, list):
            out.append(rewrite(x, ddl))
        elif (word(x, 'dbo') or (x[0] == 'ident' and x[1].lower() in ('[dbo]', '"dbo"'))) \
                and nxt is not None and items[nxt] == ('op', '.'):
            i = nxt                                   # dbo.name -> name
        elif word(x, 'top') and prv is not None and word(items[prv], 'select', 'distinct') and nxt is not None:
            n = items[nxt]
            limit = text_of(n[1:-1] if isinstance(n, list) else [n]).strip()
            i = nxt                                   # TOP n -> LIMIT n at the end of this select
        elif word(x, 'convert') and nxt is not None and isinstance(items[nxt], list):
            out.extend(convert(items[nxt], ddl))
            i = nxt
        elif x == ('op', '+') and any(j is not None and not isinstance(items[j], list)
                                      and items[j][0] == 'str' for j in (prv, nxt)):
            out.append(('op', '||'))                  # 'a' + b -> 'a' || b
        elif ddl and x[0] == 'word' and x[1].lower() in TYPES and prv is not None \
                and items[prv] not in (OPEN, COMMA) and not word(items[prv], 'table'):
            out.append(('word', TYPES[x[1].lower()]))
            if nxt is not None and isinstance(items[nxt], list):
                i = nxt                               # drop (n), (p, s), (max)
        elif ddl and word(x, 'identity'):
            if not any(word(y, 'primary') for y in items):   # SQLite: INTEGER PRIMARY KEY numbers rows
                out.append(('word', 'PRIMARY KEY'))
            if nxt is not None and isinstance(items[nxt], list):
                i = nxt
        elif ddl and word(x, 'clustered', 'nonclustered'):
            pass
        elif ddl and word(x, 'on') and nxt is not None and text_of([items[nxt]]).strip('[]"').lower() == 'primary':
            i = nxt                                   # ON [PRIMARY]
        else:
            out.append(x)
        i += 1
    if limit:
        tail = [('ws', ' '), ('word', 'LIMIT'), ('ws', ' '), ('num', limit)]
        out = out[:-1] + tail + out[-1:] if is_group else out + tail
    return out


def statements(sql):
    """Split on ';' outside quotes and brackets; yields (first word, SQLite text)."""
    cur = []
    for t in tokenize(sql) + [('op', ';')]:
        if t != ('op', ';'):
            cur.append(t)
            continue
        words = [x[1].lower() for x in cur if x[0] not in ('ws', 'comment')]
        if words:
            ddl = words[:2] == ['create', 'table']
            yield words[0], words[1] if len(words) > 1 else '', text_of(rewrite(nest(cur), ddl)).strip()
        cur = []


# ---------------------------------------------------------------- SQLite side
class Bit(int):
    """Value of a column declared BIT (SQLite hands it over through the BIT converter)."""


sqlite3.register_converter('BIT', lambda b: Bit(b.strip().lower() not in (b'0', b'0.0', b'false', b'')))


class SqlError(Exception):
    def __init__(self, number, message, cls=16):
        super().__init__(message)
        self.number, self.message, self.cls = number, message, cls


ERROR_NUMBERS = [('no such table', 208), ('no such column', 207), ('syntax error', 102),
                 ('constraint', 2627), ('did not supply a value', 137)]


class Params(dict):
    """Named parameters, looked up without '@' and case-insensitively, as T-SQL does."""
    def __getitem__(self, key):
        return dict.__getitem__(self, key.lstrip('@').lower())


class Database:
    def __init__(self, name):
        self.name = name
        self.lock = threading.RLock()                 # one statement at a time; held through a transaction
        self.conn = sqlite3.connect(':memory:', check_same_thread=False, isolation_level=None,
                                    detect_types=sqlite3.PARSE_DECLTYPES)
        self.conn.create_function('getdate', 0, lambda: datetime.datetime.now().strftime('%Y-%m-%d %H:%M:%S'))
        self.conn.create_function('isnull', 2, lambda a, b: b if a is None else a)


CURCMD = {'select': 0xC1, 'insert': 0xC3, 'delete': 0xC4, 'update': 0xC5}


class Executor:
    """Runs T-SQL batches for one client on its database."""
    def __init__(self, db):
        self.db, self.in_tran = db, False

    def transaction(self, verb):
        if verb == 'begin' and not self.in_tran:
            self.db.lock.acquire()
            self.db.conn.execute('BEGIN')
            self.in_tran = True
        elif verb in ('commit', 'rollback') and self.in_tran:
            self.db.conn.execute(verb.upper())
            self.in_tran = False
            self.db.lock.release()

    def run(self, sql, params=None):
        """List of results: ('rows', names, rows) or ('count', curcmd, n or None); SqlError on failure."""
        results, params = [], Params({k.lstrip('@').lower(): v for k, v in (params or {}).items()})
        with self.db.lock:
            for first, second, text in statements(sql):
                if first in ('set', 'use', 'print'):
                    continue
                if first in ('begin', 'commit', 'rollback') and (first != 'begin' or second.startswith('tran')):
                    self.transaction(first)
                    results.append(('count', 0, None))
                    continue
                try:
                    cur = self.db.conn.execute(text, params)
                    if cur.description is not None:
                        results.append(('rows', [d[0] for d in cur.description], cur.fetchall()))
                    else:
                        n = cur.rowcount if first in CURCMD else None
                        results.append(('count', CURCMD.get(first, 0), n if n is not None and n >= 0 else None))
                except (sqlite3.Error, ValueError, OverflowError) as e:
                    msg = str(e)
                    num = next((n for k, n in ERROR_NUMBERS if k in msg.lower()), 50000)
                    raise SqlError(num, msg) from None
        return results

    def close(self):
        if self.in_tran:
            self.transaction('rollback')


def load_script(db, path):
    with open(path, encoding='utf-8-sig') as f:
        chunks = re.split(r'^\s*GO\s*(?:--.*)?$', f.read(), flags=re.M | re.I)
    ex = Executor(db)
    for chunk in chunks:
        try:
            ex.run(chunk)
        except SqlError as e:
            sys.exit('%s: %s\n%s' % (path, e.message, chunk.strip()))


# ---------------------------------------------------------------- TDS encoding
COLLATION = bytes.fromhex('0904d00034')              # SQL_Latin1_General_CP1_CI_AS
SERVER_NAME = 'SQLSTANDIN'
DONE_MORE, DONE_ERROR, DONE_COUNT, DONE_ATTN = 0x1, 0x2, 0x10, 0x20
TOK_DONE, TOK_DONEPROC, TOK_DONEINPROC = 0xFD, 0xFE, 0xFF


def b_varchar(s):
    return bytes([len(s)]) + s.encode('utf-16-le')


def us_varchar(s):
    return struct.pack('<H', len(s)) + s.encode('utf-16-le')


def token(tok, body):
    return bytes([tok]) + struct.pack('<H', len(body)) + body


def done(tok, status, curcmd=0, count=0):
    return struct.pack('<BHHQ', tok, status, curcmd, count)


def error_token(number, message, cls=16, state=1):
    return token(0xAA, struct.pack('<iBB', number, state, cls) + us_varchar(message[:2000])
                 + b_varchar(SERVER_NAME) + b_varchar('') + struct.pack('<i', 1))


def envchange(kind, new, old=b'\x00'):
    return token(0xE3, bytes([kind]) + new + old)


def column_kind(values):
    """TDS type of a result column, from the Python values SQLite returned."""
    vals = [v for v in values if v is not None]
    if not vals:
        return 'nvarchar'
    if all(isinstance(v, Bit) for v in vals):
        return 'bit'
    if all(isinstance(v, int) for v in vals):
        return 'int' if all(-2**31 <= v < 2**31 for v in vals) else 'bigint'
    if all(isinstance(v, (int, float)) for v in vals):
        return 'money' if all(abs(v) < 9e14 for v in vals) else 'float'
    if all(isinstance(v, bytes) for v in vals):
        return 'varbinary' if all(len(v) <= 8000 for v in vals) else 'varbinary(max)'
    return 'nvarchar' if all(len(str(v)) <= 4000 for v in vals) else 'nvarchar(max)'


TYPEINFO = {'int': b'\x26\x04', 'bigint': b'\x26\x08', 'money': b'\x6e\x08', 'float': b'\x6d\x08',
            'bit': b'\x68\x01', 'nvarchar': b'\xe7\x40\x1f' + COLLATION, 'nvarchar(max)': b'\xe7\xff\xff' + COLLATION,
            'varbinary': b'\xa5\x40\x1f', 'varbinary(max)': b'\xa5\xff\xff'}


def plp(data):
    if data is None:
        return b'\xff' * 8
    return struct.pack('<Q', len(data)) + (struct.pack('<I', len(data)) + data if data else b'') + b'\0\0\0\0'


def encode_value(kind, v):
    if kind in ('int', 'bigint'):
        return b'\0' if v is None else (b'\x04' + struct.pack('<i', v) if kind == 'int' else b'\x08' + struct.pack('<q', v))
    if kind == 'money':
        if v is None:
            return b'\0'
        m = round(float(v) * 10000)                   # money: int64 in units of 1/10000
        return b'\x08' + struct.pack('<iI', m >> 32, m & 0xFFFFFFFF)
    if kind == 'float':
        return b'\0' if v is None else b'\x08' + struct.pack('<d', v)
    if kind == 'bit':
        return b'\0' if v is None else b'\x01' + bytes([1 if v else 0])
    data = None if v is None else (v if isinstance(v, bytes) else str(v).encode('utf-16-le'))
    if kind.endswith('(max)'):
        return plp(data)
    return b'\xff\xff' if data is None else struct.pack('<H', len(data)) + data


def column_name(name):
    """SQL Server gives an expression without an alias no name; SQLite gives its text."""
    return name if re.fullmatch(r'[A-Za-z_@#][\w @#$.-]*', name or '') else ''


def encode_rows(names, rows):
    kinds = [column_kind([r[i] for r in rows]) for i in range(len(names))]
    out = bytearray(b'\x81' + struct.pack('<H', len(names)))
    for name, kind in zip(names, kinds):
        out += struct.pack('<IH', 0, 0x0001) + TYPEINFO[kind] + b_varchar(column_name(name)[:128])
    for r in rows:
        out += b'\xd1' + b''.join(encode_value(k, v) for k, v in zip(kinds, r))
    return bytes(out)


def encode_results(results):
    """(tokens, DONE status, curcmd, count) of each result."""
    parts = []
    for res in results:
        if res[0] == 'rows':
            parts.append((encode_rows(res[1], res[2]), DONE_COUNT, 0xC1, len(res[2])))
        else:
            parts.append((b'', DONE_COUNT if res[2] is not None else 0, res[1], res[2] or 0))
    return parts


# ---------------------------------------------------------------- TDS decoding of RPC parameters
def tds_datetime(days, ticks):
    return (datetime.datetime(1900, 1, 1) + datetime.timedelta(days=days, milliseconds=ticks * 10 / 3)) \
        .isoformat(' ', 'milliseconds').replace('.000', '')


def fixed_value(t, raw):
    n = len(raw)
    if t == 0x26:                                     # INTN
        return int.from_bytes(raw, 'little', signed=n > 1)
    if t == 0x68:                                     # BITN
        return 1 if raw[0] else 0
    if t == 0x6D:                                     # FLTN
        return struct.unpack('<d' if n == 8 else '<f', raw)[0]
    if t == 0x6E:                                     # MONEYN (8: high, low 32 bits; 4: smallmoney)
        hi, lo = struct.unpack('<iI', raw) if n == 8 else (0, 0)
        return ((hi << 32) | lo if n == 8 else struct.unpack('<i', raw)[0]) / 10000
    if t == 0x6F:                                     # DATETIMN (8: datetime; 4: smalldatetime)
        if n == 8:
            return tds_datetime(*struct.unpack('<iI', raw))
        days, minutes = struct.unpack('<HH', raw)
        return tds_datetime(days, minutes * 60 * 300)
    if t == 0x24:                                     # GUID
        return str(uuid.UUID(bytes_le=raw)).upper()
    raise SqlError(8016, 'Unsupported parameter type 0x%02x' % t)


def read_param_value(d, pos):
    """TYPE_INFO and value of one RPC parameter at pos; returns (value, new pos)."""
    t = d[pos]
    pos += 1
    if t in (0x26, 0x68, 0x6D, 0x6E, 0x6F, 0x24):
        n = d[pos + 1]
        pos += 2
        return (fixed_value(t, d[pos:pos + n]) if n else None), pos + n
    if t in (0x6A, 0x6C):                             # DECIMALN, NUMERICN: len, precision, scale
        scale, n = d[pos + 2], d[pos + 3]
        pos += 4
        if not n:
            return None, pos
        mag = int.from_bytes(d[pos + 1:pos + n], 'little')
        return (mag if d[pos] else -mag) / 10 ** scale, pos + n
    if t in (0xE7, 0xEF, 0xA7, 0xAF, 0xA5, 0xAD):     # (N)VARCHAR, (N)CHAR, VARBINARY, BINARY
        maxlen = struct.unpack_from('<H', d, pos)[0]
        pos += 2 + (5 if t in (0xE7, 0xEF, 0xA7, 0xAF) else 0)
        if maxlen == 0xFFFF:                          # PLP: total length, then chunks up to a 0 chunk
            total = struct.unpack_from('<Q', d, pos)[0]
            pos += 8
            raw = None if total == 0xFFFFFFFFFFFFFFFF else b''
            while raw is not None:
                n = struct.unpack_from('<I', d, pos)[0]
                pos += 4
                if not n:
                    break
                raw += d[pos:pos + n]
                pos += n
        else:
            n = struct.unpack_from('<H', d, pos)[0]
            pos += 2
            raw = None if n == 0xFFFF else d[pos:pos + n]
            pos += 0 if raw is None else n
    elif t in (0x63, 0x23, 0x22):                     # NTEXT, TEXT, IMAGE
        pos += 4 + (5 if t != 0x22 else 0)
        n = struct.unpack_from('<i', d, pos)[0]
        pos += 4
        raw = None if n < 0 else d[pos:pos + n]
        pos += max(n, 0)
    else:
        raise SqlError(8016, 'Unsupported parameter type 0x%02x' % t)
    if raw is None:
        return None, pos
    if t in (0xE7, 0xEF, 0x63):
        return bytes(raw).decode('utf-16-le'), pos
    if t in (0xA7, 0xAF, 0x23):
        return bytes(raw).decode('cp1252'), pos
    return bytes(raw), pos


def parse_rpc(d):
    """Procedure name and [(name, value)] of the first RPC in a request."""
    n = struct.unpack_from('<H', d, 0)[0]
    if n == 0xFFFF:
        proc_id = struct.unpack_from('<H', d, 2)[0]
        name, pos = {10: 'sp_executesql'}.get(proc_id, 'proc %d' % proc_id), 4
    else:
        name, pos = bytes(d[2:2 + 2 * n]).decode('utf-16-le'), 2 + 2 * n
    pos += 2                                          # option flags
    params = []
    while pos < len(d) and d[pos] not in (0x80, 0xFE, 0xFF):
        n = d[pos]
        pname = bytes(d[pos + 1:pos + 1 + 2 * n]).decode('utf-16-le')
        pos += 1 + 2 * n + 1                          # name, status flags
        value, pos = read_param_value(d, pos)
        params.append((pname, value))
    return name, params


# ---------------------------------------------------------------- one client connection
class Session(socketserver.BaseRequestHandler):
    def setup(self):
        self.packet_size, self.packet_id, self.executor, self.tran_id = 4096, 0, None, 0

    def read_message(self):
        """(type, payload) of one whole message, or None when the client is gone."""
        ptype, payload = None, bytearray()
        while True:
            head = self.recv(8)
            if head is None:
                return None
            ptype, status, length = head[0], head[1], struct.unpack('>H', head[2:4])[0]
            body = self.recv(length - 8)
            if body is None:
                return None
            payload += body
            if status & 0x01:
                return ptype, bytes(payload)

    def recv(self, n):
        buf = b''
        while len(buf) < n:
            chunk = self.request.recv(n - len(buf))
            if not chunk:
                return None
            buf += chunk
        return buf

    def send(self, payload):
        room = self.packet_size - 8
        chunks = [payload[i:i + room] for i in range(0, len(payload), room)] or [b'']
        out = bytearray()
        for i, chunk in enumerate(chunks):
            self.packet_id = (self.packet_id + 1) % 256
            last = i == len(chunks) - 1
            out += struct.pack('>BBHHBB', 4, 1 if last else 0, len(chunk) + 8, 51, self.packet_id, 0) + chunk
        self.request.sendall(bytes(out))

    def handle(self):
        try:
            while True:
                msg = self.read_message()
                if msg is None:
                    return
                ptype, data = msg
                if ptype == 0x12:
                    self.prelogin()
                elif ptype == 0x10:
                    if not self.login(data):
                        return
                elif self.executor is None:
                    return
                elif ptype == 0x01:
                    self.batch(strip_headers(data).decode('utf-16-le'))
                elif ptype == 0x03:
                    self.rpc(strip_headers(data))
                elif ptype == 0x06:
                    self.send(done(TOK_DONE, DONE_ATTN))
                elif ptype == 0x0E:
                    self.transaction_manager(strip_headers(data))
                else:
                    self.send(error_token(50000, 'Unsupported TDS message type %d' % ptype)
                              + done(TOK_DONE, DONE_ERROR))
        except (ConnectionError, OSError):
            pass
        finally:
            if self.executor:
                self.executor.close()

    def prelogin(self):
        options = [(0, bytes([16, 0, 0, 0, 0, 0])),  # VERSION 16.0
                   (1, b'\x02'),                     # ENCRYPTION: ENCRYPT_NOT_SUP
                   (2, b'\x00'), (3, b''), (4, b'\x00')]  # INSTOPT, THREADID, MARS off
        head, data, offset = b'', b'', 5 * len(options) + 1
        for tok, value in options:
            head += struct.pack('>BHH', tok, offset + len(data), len(value))
            data += value
        self.send(head + b'\xff' + data)

    def login(self, p):
        def field(off):
            o, n = struct.unpack_from('<HH', p, off)
            return p[o:o + 2 * n]
        user = field(40).decode('utf-16-le')
        password = bytes((((b ^ 0xA5) << 4) & 0xF0) | ((b ^ 0xA5) >> 4) for b in field(44)).decode('utf-16-le')
        dbname = field(68).decode('utf-16-le') or next(iter(self.server.databases.values())).name
        db = self.server.databases.get(dbname.lower())
        if user.lower() != self.server.user.lower() or password != self.server.password or db is None:
            out = b''
            if db is None:
                out += error_token(4060, 'Cannot open database "%s" requested by the login. '
                                   'The login failed.' % dbname, 11)
            out += error_token(18456, "Login failed for user '%s'." % user, 14)
            self.send(out + done(TOK_DONE, DONE_ERROR))
            print('login refused: user %r, database %r' % (user, dbname), file=sys.stderr, flush=True)
            return False
        requested = struct.unpack_from('<I', p, 8)[0]
        size = requested if 512 <= requested <= 32767 else 4096
        ack = b'\x01' + bytes([0x74, 0, 0, 4]) + b_varchar('Microsoft SQL Server') + bytes([16, 0, 0, 0])
        self.send(envchange(1, b_varchar(db.name), b_varchar('master'))
                  + envchange(7, b'\x05' + COLLATION)
                  + envchange(2, b_varchar('us_english'))
                  + token(0xAD, ack)
                  + envchange(4, b_varchar(str(size)), b_varchar('4096'))
                  + done(TOK_DONE, 0))
        self.packet_size, self.executor = size, Executor(db)
        return True

    def execute(self, sql, params=None):
        """(parts, error token or b'') for a batch; parts as encode_results gives them."""
        try:
            return encode_results(self.executor.run(sql, params)), b''
        except SqlError as e:
            print('SQL error %d: %s\n  in: %s' % (e.number, e.message, sql.strip()), file=sys.stderr, flush=True)
            return [], error_token(e.number, e.message, e.cls)

    def batch(self, sql):
        parts, err = self.execute(sql)
        out = b''.join(body + done(TOK_DONE, status | (DONE_MORE if i < len(parts) - 1 or err else 0), curcmd, n)
                       for i, (body, status, curcmd, n) in enumerate(parts))
        if err or not parts:
            out += err + done(TOK_DONE, DONE_ERROR if err else 0)
        self.send(out)

    def rpc(self, data):
        try:
            name, params = parse_rpc(data)
            if name.lower().split('.')[-1] != 'sp_executesql' or not params or not isinstance(params[0][1], str):
                raise SqlError(2812, "Could not find stored procedure '%s'." % name)
        except (SqlError, struct.error, IndexError, UnicodeDecodeError) as e:
            e = e if isinstance(e, SqlError) else SqlError(8009, 'Malformed RPC request: %s' % e)
            self.send(error_token(e.number, e.message) + done(TOK_DONEPROC, DONE_ERROR))
            return
        parts, err = self.execute(params[0][1], dict(params[2:]))
        out = b''.join(body + done(TOK_DONEINPROC, status | DONE_MORE, curcmd, n) for body, status, curcmd, n in parts)
        out += err + b'\x79' + struct.pack('<i', 0)     # RETURNSTATUS 0
        self.send(out + done(TOK_DONEPROC, DONE_ERROR if err else 0, 0xE0))

    def transaction_manager(self, data):
        kind = struct.unpack_from('<H', data, 0)[0]
        out = b''
        descriptor = b'\x08' + struct.pack('<Q', self.tran_id)
        if kind == 5:                                 # TM_BEGIN_XACT
            self.executor.transaction('begin')
            self.tran_id += 1
            out = envchange(8, b'\x08' + struct.pack('<Q', self.tran_id))
        elif kind in (7, 8):                          # TM_COMMIT_XACT, TM_ROLLBACK_XACT
            self.executor.transaction('commit' if kind == 7 else 'rollback')
            out = envchange(9 if kind == 7 else 10, b'\x00', descriptor)
        elif kind != 9:                               # TM_SAVE_XACT: nothing to do
            self.send(error_token(50000, 'Unsupported transaction request %d' % kind) + done(TOK_DONE, DONE_ERROR))
            return
        self.send(out + done(TOK_DONE, 0))


def strip_headers(d):
    """Drop the ALL_HEADERS block that TDS 7.2+ puts before a batch, RPC or TM request."""
    total = struct.unpack_from('<I', d, 0)[0] if len(d) >= 4 else 0
    return d[total:] if 4 <= total <= len(d) else d


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


def main():
    ap = argparse.ArgumentParser(description='SQL Server stand-in (TDS 7.4 over SQLite)')
    ap.add_argument('--host', default='127.0.0.1')
    ap.add_argument('--port', type=int, default=1433)
    ap.add_argument('--user', required=True)
    ap.add_argument('--password', required=True)
    ap.add_argument('scripts', nargs='+', metavar='NAME=script.sql')
    args = ap.parse_args()
    databases = {}
    for spec in args.scripts:
        name, _, path = spec.partition('=')
        if name.lower() not in databases:
            databases[name.lower()] = Database(name)
        if path:
            load_script(databases[name.lower()], path)
    server = Server((args.host, args.port), Session)
    server.databases, server.user, server.password = databases, args.user, args.password
    print('ready %d' % server.server_address[1], flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == '__main__':
    main()
