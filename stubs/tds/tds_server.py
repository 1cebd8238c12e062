# A stand-in for SQL Server: speaks TDS to Mono's SqlClient and runs the T-SQL on the forum's SQLite database.
# Usage: tds_server.py PORT DBFILE (listens on 127.0.0.1). Enough TDS 7.4 for DiscussionDB: pre-login without
# encryption, login, SQL batches, RPC sp_executesql with parameters, result sets, errors.
import datetime, re, socket, socketserver, sqlite3, struct, sys, urllib.parse

COLL = b'\x04\x08\xd0\x00\x00'  # Chinese_PRC_CI_AS: varchar travels as GBK (code page 936)
EPOCH = datetime.datetime(1900, 1, 1)


def bvar(s):
	b = s.encode('utf-16-le')
	return bytes([len(b) // 2]) + b


def token(t, body):
	return bytes([t]) + struct.pack('<H', len(body)) + body


def done(t, status, cmd=0, count=0):
	return bytes([t]) + struct.pack('<HHQ', status, cmd, count)


def error(msg):  # severity 16: SqlClient throws a SqlException with this message
	m = msg.encode('utf-16-le')
	return token(0xAA, struct.pack('<iBBH', 50000, 1, 16, len(m) // 2) + m + b'\x00\x00' + struct.pack('<i', 1))


def todate(b):
	try:
		return datetime.datetime.fromisoformat(b.decode())
	except ValueError:
		return b.decode()


# SQLite keeps BIT as 0/1 and DATETIME as 'yyyy-MM-dd HH:mm:ss' text (as the Jet stand-in writes them)
for n in ('BIT', 'YESNO', 'BOOLEAN', 'LOGICAL'):
	sqlite3.register_converter(n, lambda b: b.strip().lower() not in (b'0', b'false', b''))
for n in ('DATETIME', 'DATE', 'SMALLDATETIME', 'TIMESTAMP'):
	sqlite3.register_converter(n, todate)


class Reader:
	def __init__(self, data):
		self.d, self.i = data, 0

	def take(self, n):
		self.i += n
		return self.d[self.i - n:self.i]

	def num(self, f):
		return struct.unpack(f, self.take(struct.calcsize(f)))[0]

	# one RPC parameter: TYPE_INFO then its value, as SqlClient writes it
	def value(self):
		t = self.num('B')
		if t in (0x26, 0x68, 0x6D, 0x6F):  # INTN, BITN, FLTN, DATETIMN
			self.take(1)
			b = self.take(self.num('B'))
			if not b:
				return None
			if t == 0x68:
				return b[0]
			if t == 0x6D:
				return struct.unpack('<d' if len(b) == 8 else '<f', b)[0]
			if t == 0x26:
				return int.from_bytes(b, 'little', signed=True)
			if len(b) == 4:  # smalldatetime: days, minutes
				d, m = struct.unpack('<HH', b)
				v = EPOCH + datetime.timedelta(days=d, minutes=m)
			else:  # datetime: days, 1/300 s
				d, s = struct.unpack('<iI', b)
				v = EPOCH + datetime.timedelta(days=d, seconds=s // 300)
			return v.strftime('%Y-%m-%d %H:%M:%S')
		if t in (0xA7, 0xAF, 0xE7, 0xEF):  # varchar, char, nvarchar, nchar
			size = self.num('<H')
			self.take(5)
			if size == 0xFFFF:  # (max): chunked
				if self.num('<Q') == 0xFFFFFFFFFFFFFFFF:
					return None
				b = b''
				while (n := self.num('<I')):
					b += self.take(n)
			else:
				n = self.num('<H')
				if n == 0xFFFF:
					return None
				b = self.take(n)
		elif t in (0x23, 0x63):  # text, ntext
			self.take(9)
			n = self.num('<i')
			if n < 0:
				return None
			b = self.take(n)
		else:
			raise ValueError('parameter type 0x%02X not supported' % t)
		return b.decode('utf-16-le' if t in (0xE7, 0xEF, 0x63) else 'gbk')


class Params(dict):  # T-SQL parameter names ignore case
	def __getitem__(self, k):
		return dict.__getitem__(self, k.lower())


# column type from the values SQLite returns: (TYPE_INFO, encoder of one value or None)
def column(vals):
	info, enc = typed([v for v in vals if v is not None])
	null = b'\x00' if len(info) == 2 else b'\xFF' * (2 if info[1:3] != b'\xFF\xFF' else 8)
	return info, lambda v: null if v is None else enc(v)


def typed(vals):
	if vals and all(type(v) is bool for v in vals):
		return b'\x68\x01', lambda v: b'\x01' + bytes([v])
	if vals and all(type(v) is int for v in vals):
		if all(-2**31 <= v < 2**31 for v in vals):
			return b'\x26\x04', lambda v: b'\x04' + struct.pack('<i', v)
		return b'\x26\x08', lambda v: b'\x08' + struct.pack('<q', v)
	if vals and all(type(v) in (int, float) for v in vals):
		return b'\x6D\x08', lambda v: b'\x08' + struct.pack('<d', v)
	if vals and all(type(v) is datetime.datetime for v in vals):
		def date(v):
			t = v - v.replace(hour=0, minute=0, second=0, microsecond=0)
			return b'\x08' + struct.pack('<iI', (v - EPOCH).days, round(t.total_seconds() * 300))
		return b'\x6F\x08', date
	if all(len(str(v).encode('utf-16-le')) <= 8000 for v in vals):
		return b'\xE7\x40\x1F' + COLL, lambda v: struct.pack('<H', len(str(v).encode('utf-16-le'))) + str(v).encode('utf-16-le')

	def plp(v):
		b = str(v).encode('utf-16-le')
		return struct.pack('<Q', len(b)) + (struct.pack('<I', len(b)) + b if b else b'') + b'\x00\x00\x00\x00'
	return b'\xE7\xFF\xFF' + COLL, plp


class Session(socketserver.BaseRequestHandler):
	def recv(self):
		data, status = b'', 0
		while not status & 1:
			h = self.request.recv(8, socket.MSG_WAITALL)
			if len(h) < 8:
				return None, None
			t, status, n = struct.unpack('>BBH', h[:4])
			data += self.request.recv(n - 8, socket.MSG_WAITALL) if n > 8 else b''
		return t, data

	def send(self, body):
		size, pid = self.size - 8, 1
		for i in range(0, max(len(body), 1), size):
			chunk = body[i:i + size]
			last = i + size >= len(body)
			self.request.sendall(struct.pack('>BBHHBB', 4, 1 if last else 0, len(chunk) + 8, 0, pid % 256, 0) + chunk)
			pid += 1

	def handle(self):
		self.db, self.size = None, 4096
		while True:
			t, data = self.recv()
			if t is None:
				break
			if t == 0x12:  # pre-login: version 11.0, encryption not supported, instance ok, no MARS
				opts = [(0, b'\x0b\x00\x00\x00\x00\x00'), (1, b'\x02'), (2, b'\x00'), (4, b'\x00')]
				off, head, tail = 5 * len(opts) + 1, b'', b''
				for o, v in opts:
					head += struct.pack('>BHH', o, off + len(tail), len(v))
					tail += v
				self.send(head + b'\xff' + tail)
			elif t == 0x10:
				self.send(self.login(data))
			elif t == 0x01:  # SQL batch after ALL_HEADERS
				h = struct.unpack('<I', data[:4])[0]
				self.send(self.run(data[h:].decode('utf-16-le'), Params(), 0xFD))
			elif t == 0x03:
				self.send(self.rpc(Reader(data)))
			elif t == 0x06:  # attention
				self.send(done(0xFD, 0x20))
		if self.db:
			self.db.close()

	def login(self, data):
		self.size = struct.unpack('<I', data[8:12])[0]
		ib, cch = struct.unpack('<HH', data[68:72])
		name = data[ib:ib + 2 * cch].decode('utf-16-le') or 'bbs'
		path = urllib.parse.quote(sys.argv[2])
		try:
			self.db = sqlite3.connect('file:%s?mode=rw' % path, uri=True, timeout=30, isolation_level=None,
				detect_types=sqlite3.PARSE_DECLTYPES, check_same_thread=False)
		except sqlite3.Error as e:
			return error('Cannot open database "%s": %s' % (name, e)) + done(0xFD, 2)
		size = str(self.size)
		return (token(0xAD, b'\x01\x74\x00\x00\x04' + bvar('Microsoft SQL Server') + b'\x0b\x00\x00\x00')
			+ token(0xE3, b'\x01' + bvar(name) + bvar('master'))
			+ token(0xE3, b'\x07\x05' + COLL + b'\x00')
			+ token(0xE3, b'\x04' + bvar(size) + bvar(size))
			+ done(0xFD, 0))

	def rpc(self, r):
		r.i = r.num('<I')  # skip ALL_HEADERS
		n = r.num('<H')
		proc = r.num('<H') if n == 0xFFFF else r.take(2 * n).decode('utf-16-le')
		r.take(2)
		if proc not in (10, 'sp_executesql'):
			return error('Could not find stored procedure %r.' % proc) + done(0xFE, 2)
		args = []
		try:
			while r.i < len(r.d):
				name = r.take(2 * r.num('B')).decode('utf-16-le')
				r.take(1)
				args.append((name, r.value()))
		except ValueError as e:
			return error(str(e)) + done(0xFE, 2)
		params = Params((k.lstrip('@').lower(), v) for k, v in args[2:])
		return self.run(args[0][1], params, 0xFF) + b'\x79\x00\x00\x00\x00' + done(0xFE, 0, 0xE0)  # return status 0

	def run(self, sql, params, t):
		sql = re.sub(r'^\s*delete\s+(?!from\b)', 'DELETE FROM ', sql, flags=re.I)  # T-SQL allows DELETE [t] WHERE
		more = 1 if t == 0xFF else 0
		try:
			cur = self.db.execute(sql, params)
			rows = cur.fetchall()
		except sqlite3.Error as e:
			print('%s: %s' % (sql, e), file=sys.stderr, flush=True)
			return error(str(e)) + done(t, 2 | more)
		if not cur.description:
			return done(t, 0x10 | more, 0xC5, max(cur.rowcount, 0))
		cols = [column([row[i] for row in rows]) for i in range(len(cur.description))]
		out = bytearray(b'\x81' + struct.pack('<H', len(cols)))
		for (info, _), d in zip(cols, cur.description):
			out += struct.pack('<IH', 0, 1) + info + bvar(d[0])
		for row in rows:
			out += b'\xD1'
			for (info, enc), v in zip(cols, row):
				out += enc(v)
		return bytes(out) + done(t, 0x10 | more, 0xC1, len(rows))


class Server(socketserver.ThreadingTCPServer):
	daemon_threads = allow_reuse_address = True


if __name__ == '__main__':
	Server(('127.0.0.1', int(sys.argv[1])), Session).serve_forever()
