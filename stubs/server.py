#!/usr/bin/env python3
# Stand-in for the maker's download servers. Run as an HTTP proxy on 127.0.0.1: clients that set
# http_proxy=http://127.0.0.1:<port> get https://HOST/PATH from FOLDER/HOST/PATH, or 404, over a
# tunnel that this server ends itself with the certificate in CERT (which names the hosts) and KEY.
# Usage: server.py FOLDER CERT KEY; prints the port it listens on.
import http.server
import os
import ssl
import sys
import urllib.parse

folder = sys.argv[1]
context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.load_cert_chain(sys.argv[2], sys.argv[3])


class Handler(http.server.BaseHTTPRequestHandler):
    def do_CONNECT(self):
        self.send_response(200)
        self.end_headers()
        self.connection = context.wrap_socket(self.connection, server_side=True)
        self.rfile = self.connection.makefile("rb")
        self.wfile = self.connection.makefile("wb")
        self.close_connection = False

    def do_GET(self):
        # The servers answer over https alone
        if not isinstance(self.connection, ssl.SSLSocket):
            self.send_error(502)
            return
        host = self.headers["Host"].split(":")[0]
        path = os.path.join(folder, host, urllib.parse.unquote(self.path).lstrip("/"))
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
