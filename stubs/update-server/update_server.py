#!/usr/bin/env python3
# Stand-in for the Bridge's update server (the manifest address UpdateDownloader reads from the string table).
# Serves, on 127.0.0.1, a manifest and a package that it builds on each manifest request from a local folder:
# the folder's files plus their SHA-256 list, zipped with an entry for each subfolder as zip tools write it; the manifest
# names the zip, its SHA-256 and the versions.
# The worker reaches it through SUBTITLE_PROMPTER_UPDATE_SERVER=http://127.0.0.1:PORT/api/update/latest
# Usage: update_server.py FOLDER --version V [--base BRIDGE_VERSION] [--port 39792]
#        [--sums SHA256SUMS.txt] [--bad-hash-once] [--slow SECONDS]
import argparse, hashlib, http.server, io, json, os, time, zipfile

p = argparse.ArgumentParser()
p.add_argument('folder')
p.add_argument('--version', required=True)
p.add_argument('--base', default=None, help='BaseVersion of a panel-only package')
p.add_argument('--port', type=int, default=39792)
p.add_argument('--sums', default='SHA256SUMS.txt')
p.add_argument('--bad-hash-once', action='store_true', help='the first package served differs from the manifest hash')
p.add_argument('--slow', type=float, default=0, help='pause between 4 KB chunks of the package')
a = p.parse_args()
state = {'package': b'', 'bad': a.bad_hash_once}


def build():
    sums, files, folders = [], [], []
    for root, subfolders, names in os.walk(a.folder):
        folders += [os.path.relpath(os.path.join(root, name), a.folder).replace(os.sep, '/') + '/' for name in subfolders]
        for name in sorted(names):
            path = os.path.join(root, name)
            rel = os.path.relpath(path, a.folder).replace(os.sep, '/')
            data = open(path, 'rb').read()
            files.append((rel, data))
            sums.append(hashlib.sha256(data).hexdigest() + '  ' + rel)
    out = io.BytesIO()
    with zipfile.ZipFile(out, 'w', zipfile.ZIP_DEFLATED) as z:
        for folder in folders:
            z.writestr(folder, b'')
        for rel, data in files:
            z.writestr(rel, data)
        z.writestr(a.sums, '\n'.join(sums) + '\n')
    state['package'] = out.getvalue()
    return {'Version': a.version, 'BaseVersion': a.base, 'PanelOnly': a.base is not None, 'Url': 'package.zip',
            'Sha256': hashlib.sha256(state['package']).hexdigest()}


class Handler(http.server.BaseHTTPRequestHandler):
    def send(self, body, kind):
        self.send_response(200)
        self.send_header('Content-Type', kind)
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        if not a.slow:
            self.wfile.write(body)
            return
        for i in range(0, len(body), 4096):
            self.wfile.write(body[i:i + 4096])
            self.wfile.flush()
            time.sleep(a.slow)

    def do_GET(self):
        if self.path.split('?')[0].endswith('/package.zip'):
            body = state['package']
            if state['bad']:
                state['bad'] = False
                body = body + b'\0'
            return self.send(body, 'application/zip')
        self.send(json.dumps(build()).encode(), 'application/json')


http.server.ThreadingHTTPServer(('127.0.0.1', a.port), Handler).serve_forever()
