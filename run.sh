#!/bin/bash
# Starts NowBoard on 127.0.0.1: ./run.sh [port] [web root]   (defaults: 8080, ./web)
# Creates each database from its schema file if missing, then runs Mono's FastCGI server behind nginx.
set -e
port=${1:-8080}
root=$(cd "${2:-$(dirname "$0")/web}" && pwd)
run=/tmp/nowboard-$port
rm -rf "$run"; mkdir -p "$run"

for sql in $(find "$root" -name '*.sql'); do
	[ -f "${sql%.sql}.mdb" ] || sqlite3 "${sql%.sql}.mdb" < "$sql"
done

cat > "$run/nginx.conf" <<CONF
worker_processes 1;
pid $run/nginx.pid;
error_log $run/error.log;
events { worker_connections 64; }
http {
	include /etc/nginx/mime.types;
	access_log off;
	client_body_temp_path $run/body;
	fastcgi_temp_path $run/fastcgi;
	proxy_temp_path $run/proxy;
	uwsgi_temp_path $run/uwsgi;
	scgi_temp_path $run/scgi;
	client_max_body_size 10m;
	server {
		listen 127.0.0.1:$port;
		root $root;
		location ~ /\$ { index Board.aspx default.aspx; }
		location ~* \.(css|js|gif|jpg|jpeg|png|bmp|ico|swf|wav|mid|htm|html|txt)\$ { }
		location / {
			include /etc/nginx/fastcgi_params;
			fastcgi_param PATH_INFO "";
			fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
			fastcgi_pass unix:$run/fcgi.sock;
		}
	}
}
CONF

trap 'kill $(jobs -p) 2>/dev/null' EXIT
# local SMTP server: the mail the site sends lands in $run/mail (a maildir)
smtp=$(python3 -c 'import socket;s=socket.socket();s.bind(("127.0.0.1",0));print(s.getsockname()[1])')
/usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:$smtp -c aiosmtpd.handlers.Mailbox "$run/mail" > "$run/smtp.log" 2>&1 &
# SQL Server stand-in for the forum's DiscussionDB (TDS over the SQLite bbs.mdb); the site reads its port from TDS_PORT
tds=$(python3 -c 'import socket;s=socket.socket();s.bind(("127.0.0.1",0));print(s.getsockname()[1])')
/usr/bin/python3 "$(dirname "$0")/stubs/tds/tds_server.py" $tds "$root/bbs/database/bbs.mdb" > "$run/tds.log" 2>&1 &
SMTP_PORT=$smtp TDS_PORT=$tds MONO_IOMAP=all fastcgi-mono-server4 --applications=/:"$root" --socket=unix:"$run/fcgi.sock" \
	> "$run/mono.log" 2>&1 &
while [ ! -S "$run/fcgi.sock" ]; do sleep 0.2; done
chmod 777 "$run/fcgi.sock"
nginx -c "$run/nginx.conf" -g 'daemon off;' 2>>"$run/error.log" &
echo "NowBoard: http://127.0.0.1:$port/"
wait -n
