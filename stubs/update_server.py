#!/usr/bin/env python3
"""Stand-in for DraleRen's update server, which cannot be had here (Python 3 standard library only).

Usage: python3 stubs/update_server.py PORT FOLDER

Listens on 127.0.0.1:PORT as an HTTP proxy: it takes proxy-form requests (the full URL in the
request line) for any host, so the program's own URLs reach it once the proxy points here.
FOLDER holds what it serves and what it records:
  version       the channel version (reg.php?version=0)
  updates.list  one channel a line, ID|Name|Country|URL|Category|InfoURL|Version (?download=updates)
  deleted.list  one channel ID a line (?download=deleted)
  postings.log  one line a posting to postings.php, appended
reg.php?verify=CODE, the licence check, always refuses ("0"). A purchase (name, email, tid, c)
is always answered unpaid, with an error text and never a code.
"""
import os
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qsl, urlsplit

FOLDER = '.'


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        fields = parse_qsl(url.query, keep_blank_values=True)
        query = dict(fields)
        page = url.path.rsplit('/', 1)[-1]
        if page == 'postings.php':
            with open(os.path.join(FOLDER, 'postings.log'), 'a', encoding='utf-8') as log:
                log.write('\t'.join('%s=%s' % pair for pair in fields) + '\n')
            return self.answer(200, b'ok')
        if page != 'reg.php':
            return self.answer(404, b'not found')
        if 'version' in query:
            return self.serve('version')
        if query.get('download') in ('updates', 'deleted'):
            return self.serve(query['download'] + '.list')
        if 'verify' in query:
            return self.answer(200, b'0')
        if 'tid' in query:
            return self.answer(200, b'Error: no payment was received for this transaction.')
        return self.answer(400, b'Error: unknown request.')

    def serve(self, name):
        path = os.path.join(FOLDER, name)
        if not os.path.isfile(path):
            return self.answer(404, b'not found')
        with open(path, 'rb') as f:
            self.answer(200, f.read().strip() if name == 'version' else f.read())

    def answer(self, status, body):
        self.send_response(status)
        self.send_header('Content-Type', 'text/plain')
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, format, *args):
        pass


if __name__ == '__main__':
    FOLDER = sys.argv[2]
    ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1])), Handler).serve_forever()
