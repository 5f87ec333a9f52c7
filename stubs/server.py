#!/usr/bin/env python3
# Stand-in for the maker's download servers. Run as an HTTP proxy on 127.0.0.1: clients that set
# http_proxy=http://127.0.0.1:<port> get http://HOST/PATH from FOLDER/HOST/PATH, or 404.
# Usage: server.py FOLDER; prints the port it listens on.
import http.server
import os
import sys
import urllib.parse

folder = sys.argv[1]


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        url = urllib.parse.urlsplit(self.path)
        path = os.path.join(folder, url.hostname or "", urllib.parse.unquote(url.path).lstrip("/"))
        if not os.path.isfile(path):
            self.send_error(404)
            return
        with open(path, "rb") as f:
            data = f.read()
        self.send_response(200)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


server = http.server.ThreadingHTTPServer(("127.0.0.1", 0), Handler)
print(server.server_address[1], flush=True)
server.serve_forever()
