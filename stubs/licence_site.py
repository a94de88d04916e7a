#!/usr/bin/env python3
# Stand-in for the product's licence site, which can't be had here. It listens on 127.0.0.1 and
# refuses every request with an error answer, so it never issues a licence file.
# Usage: python3 stubs/licence_site.py [PORT]   (default 8471)
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer


class RefusingLicenceSite(BaseHTTPRequestHandler):
    def refuse(self):
        body = b"Activation code refused"
        self.send_response(403, "Forbidden")
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    do_GET = refuse
    do_POST = refuse


port = int(sys.argv[1]) if len(sys.argv) > 1 else 8471
HTTPServer(("127.0.0.1", port), RefusingLicenceSite).serve_forever()
