#!/usr/bin/env python3
# Stand-in for the two servers that can't be had here, on 127.0.0.1 only:
# - the reference list server: GET /lists/NAME serves stubs/lists/NAME;
# - www.qrz.com: GET /db/CALL answers a page, in two pieces, whose og:image tag names the picture
#   stubs/pics/CALL.png, or a page without that tag where there is none, and serves
#   the picture at /pics/CALL.png.
# It answers requests sent to it as an HTTP proxy too (the request line holds the whole URL).
# Usage: python3 stubs/server.py [port]   (default 8099)
import os
import sys
import time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit

HERE = os.path.dirname(os.path.abspath(__file__))


def read(folder, name):
    try:
        with open(os.path.join(HERE, folder, os.path.basename(name)), "rb") as f:
            return f.read()
    except OSError:
        return None


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        parts = urlsplit(self.path).path.strip("/").split("/")
        body, kind = None, "text/plain"
        if len(parts) == 2 and parts[0] in ("lists", "pics"):
            body = read(parts[0], parts[1])
            kind = "image/png" if parts[0] == "pics" else kind
        elif len(parts) == 2 and parts[0] == "db":
            call = parts[1].upper()
            tag = ""
            if read("pics", call + ".png") is not None:
                tag = '<meta property="og:image" content="http://%s/pics/%s.png" />' % (self.headers["Host"], call)
            body = ("<html><head><title>%s</title>%s</head><body></body></html>" % (call, tag)).encode()
            kind = "text/html"
        if body is None:
            self.send_error(404)
            return
        self.send_response(200)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        if kind == "text/html":
            # a page goes out in two pieces, as from far away, and is read in two parts
            self.wfile.write(body[:len(body) // 2])
            time.sleep(0.2)
            body = body[len(body) // 2:]
        self.wfile.write(body)


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8099
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
