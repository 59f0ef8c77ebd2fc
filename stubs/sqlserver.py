# Stand-in for SQL Server, which can't be had here: speaks as much TDS as Mono's SqlClient
# needs to log in and run a query with parameters, and hands the query on to SQLite.
# python3 stubs/sqlserver.py PORT FILE.sql...
import re, socketserver, sqlite3, struct, sys

COLLATION = b'\x09\x04\xd0\x00\x34'
NVARCHAR = b'\xe7\x40\x1f' + COLLATION  # type, max length 8000, collation

def done(count):
    return b'\xfd\x10\x00\x00\x00' + struct.pack('<Q', count)

def text(s):
    return bytes([len(s)]) + s.encode('utf-16-le')

def prelogin():
    # Options VERSION and ENCRYPTION, then their data; ENCRYPTION 2 is "not supported".
    return b'\x00\x00\x0b\x00\x06\x01\x00\x11\x00\x01\xff' + b'\x09\x00\x00\x00\x00\x00' + b'\x02'

def login():
    ack = b'\x01\x74\x00\x00\x04' + text('sqlserver.py') + b'\x01\x00\x00\x00'
    return b'\xe3\x08\x00\x07\x05' + COLLATION + b'\x00\xad' + struct.pack('<H', len(ack)) + ack + done(0)

def rpc(body):
    pos = struct.unpack('<I', body[:4])[0] + 6  # ALL_HEADERS, 0xFFFF, proc id, options
    values = []
    while pos < len(body):
        name = body[pos + 1:pos + 1 + 2 * body[pos]].decode('utf-16-le')
        pos += 1 + 2 * body[pos] + 1 + 1 + 2 + 5
        size = struct.unpack('<H', body[pos:pos + 2])[0]
        value = None if size == 0xffff else body[pos + 2:pos + 2 + size].decode('utf-16-le')
        pos += 2 + (0 if size == 0xffff else size)
        values.append((name.lstrip('@'), value))
    sql = re.sub(r'(?is)^\s*select\s+top\s+(\d+)\s+(.*)$', r'select \2 limit \1', values[0][1])
    cursor = db.execute(sql, dict(values[2:]))
    rows = cursor.fetchall()
    answer = b'\x81' + struct.pack('<H', len(cursor.description))
    for column in cursor.description:
        answer += b'\x00\x00\x00\x00\x00\x00' + NVARCHAR + text(column[0])
    for row in rows:
        answer += b'\xd1'
        for value in row:
            data = str(value).encode('utf-16-le')
            answer += b'\xff\xff' if value is None else struct.pack('<H', len(data)) + data
    return answer + done(len(rows))

class Handler(socketserver.StreamRequestHandler):
    def handle(self):
        while True:
            kind, body, status = None, b'', 0
            while not status & 1:
                head = self.rfile.read(8)
                if len(head) < 8:
                    return
                kind, status, length = struct.unpack('>BBH', head[:4])
                body += self.rfile.read(length - 8)
            answer = {0x12: prelogin, 0x10: login}[kind]() if kind != 0x03 else rpc(body)
            self.wfile.write(struct.pack('>BBHHBB', 4, 1, len(answer) + 8, 0, 1, 0) + answer)

db = sqlite3.connect(':memory:', check_same_thread=False)
for name in sys.argv[2:]:
    db.executescript(open(name, encoding='utf-8').read())
socketserver.ThreadingTCPServer.allow_reuse_address = True
socketserver.ThreadingTCPServer(('127.0.0.1', int(sys.argv[1])), Handler).serve_forever()
