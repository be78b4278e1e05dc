#!/usr/bin/env bash
# Builds if needed, then serves the bookstore on http://127.0.0.1:$PORT/ (default 8080) through
# fastcgi-mono-server4 behind nginx until stopped. SITE names another site folder (default src/).
set -e
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-$((PORT + 1000))}
SITE=$(cd "${SITE:-src}" && pwd)
dotnet build src/BookStore2.csproj -nologo -v q
RUN=$(mktemp -d)
chmod 755 "$RUN"  # nginx workers write their temp files here
sed -e "s|@PORT@|$PORT|; s|@FCGI_PORT@|$FCGI_PORT|; s|@SITE@|$SITE|; s|@RUN@|$RUN|g" nginx.conf > "$RUN/nginx.conf"
fastcgi-mono-server4 /applications=/:"$SITE"/ /socket=tcp:127.0.0.1:$FCGI_PORT &
FCGI=$!
nginx -e "$RUN/error.log" -c "$RUN/nginx.conf" &
NGINX=$!
trap 'kill $FCGI $NGINX 2>/dev/null; wait; rm -rf "$RUN"' EXIT
trap 'exit 0' INT TERM
echo "Serving $SITE on http://127.0.0.1:$PORT/"
wait
