#!/usr/bin/env python3
# Stand-in for the licence server that the licence helper SubtitlePrompterLicense posts keys to
# (/api/license/activate, /api/license/validate). It has issued no keys, so it refuses every request, in the answer
# shape the helper reads: {"ok": false, "valid": false, "error": CODE, "message": TEXT}.
# The helper reaches it through SUBTITLE_PROMPTER_LICENSE_SERVER=http://127.0.0.1:PORT (or SP_LICENSE_SERVER_URL).
# Usage: license_server.py [--port 39791]   (--port 0 picks a free port; the first line printed is the URL)
import argparse, http.server, json

p = argparse.ArgumentParser()
p.add_argument('--port', type=int, default=39791)
a = p.parse_args()


class Handler(http.server.BaseHTTPRequestHandler):
    def do_POST(self):
        if self.path not in ('/api/license/activate', '/api/license/validate'):
            return self.send_error(404)
        try:
            body = json.loads(self.rfile.read(int(self.headers.get('Content-Length') or 0)) or b'{}')
        except ValueError:
            body = {}
        key, machine = (str(body.get(name) or '').strip() for name in ('license_key', 'machine_id'))
        error, message, status = (('missing_key', 'License key was not sent.', 400) if not key else
                                  ('missing_machine_id', 'Machine ID was not sent.', 400) if not machine else
                                  ('unknown_key', 'License key was not found.', 404))
        data = json.dumps({'ok': False, 'valid': False, 'error': error, 'message': message}).encode()
        self.send_response(status)
        self.send_header('Content-Type', 'application/json')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)


server = http.server.ThreadingHTTPServer(('127.0.0.1', a.port), Handler)
print(f'http://127.0.0.1:{server.server_port}', flush=True)
server.serve_forever()
