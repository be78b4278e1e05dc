#!/usr/bin/env bash
# Builds, serves a copy of the site on a fresh database of its own (port $TEST_PORT, default 18080),
# runs the HTTP tests in tests/ against it, then stops what it started.
set -e
cd "$(dirname "$0")"
dotnet build src/BookStore2.csproj -nologo -v q
RUN=$(mktemp -d)
cp -r src "$RUN/site"
rm -rf "$RUN/site/App_Data" "$RUN/site/obj"
PORT=${TEST_PORT:-18080}
PORT=$PORT SITE="$RUN/site" ./start.sh > "$RUN/server.log" 2>&1 &
SERVER=$!
trap 'status=$?; kill $SERVER; wait $SERVER || true; rm -rf "$RUN"; exit $status' EXIT
for i in $(seq 60); do curl -s -o /dev/null "http://127.0.0.1:$PORT/" && break; sleep 1; done
BOOKSTORE_URL="http://127.0.0.1:$PORT/" dotnet test tests/BookStore2.Tests.csproj -nologo
