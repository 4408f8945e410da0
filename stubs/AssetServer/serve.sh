#!/bin/sh
# Stands in for the asset CDN: a plain static file server (Python's http.server) listening on 127.0.0.1 only,
# serving the packs below packs/ (a URL <head><pack folder>/V001/<relativePath> is answered from
# packs/V001/<relativePath>, the game's pack folder name being the first segment); 200 with Content-Length, else 404.
# Usage: serve.sh [port]   (default 8000; 0 picks a free port, printed on the first line)
cd "$(dirname "$0")/packs" && exec python3 -u -c '
import http.server, sys
class Packs(http.server.SimpleHTTPRequestHandler):
    def translate_path(self, path):
        return super().translate_path("/" + path.lstrip("/").partition("/")[2])
http.server.test(HandlerClass=Packs, port=int(sys.argv[1]), bind="127.0.0.1")
' "${1:-8000}"
