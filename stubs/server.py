#!/usr/bin/env python3
# Stand-in for the statistics server, which can't be had here; not the real service.
# Serves on 127.0.0.1:PORT
#   GET /api/notice  the bytes of NOTICE_FILE, a JSON file the tester edits (empty file: empty answer)
#   GET /privacy     a plain HTML page
# Usage: python3 stubs/server.py PORT NOTICE_FILE
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer

PRIVACY = "<!doctype html><meta charset='utf-8'><title>隐私政策</title><h1>隐私政策</h1><p>统计服务器的替身页面。</p>"


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        if self.path == "/api/notice":
            with open(sys.argv[2], "rb") as f:
                body, kind = f.read(), "application/json; charset=utf-8"
        elif self.path == "/privacy":
            body, kind = PRIVACY.encode("utf-8"), "text/html; charset=utf-8"
        else:
            self.send_error(404)
            return
        self.send_response(200)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
