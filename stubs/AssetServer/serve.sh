#!/bin/sh
# Stands in for the asset CDN: a plain static file server (Python's http.server) listening on 127.0.0.1 only,
# serving the packs below this folder (WildHunter/V001/<relativePath>); 200 with Content-Length, else 404.
# Usage: serve.sh [port]   (default 8000; 0 picks a free port, printed on the first line)
cd "$(dirname "$0")" && exec python3 -u -m http.server "${1:-8000}" --bind 127.0.0.1
