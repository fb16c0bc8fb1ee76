#!/usr/bin/env python3
# Stand-in for the installer's package host (the https address in 001_Installer's PackageDownloader) and for the
# online document hosts the Bridge's readers request (PublicDocument.cs, ReadSpreadsheetWithFallback/FetchPublicSheet,
# /api/news): Google Docs/Sheets, Yandex.Disk, Mail.ru Cloud and the news address.
# An HTTP proxy on 127.0.0.1: CONNECT to one of those hosts is answered with TLS under one certificate naming them all,
# from a CA made here with openssl; CONNECT to any other host gets 502. Clients reach it unchanged through
#   HTTPS_PROXY=http://127.0.0.1:PORT SSL_CERT_FILE=CERTS/ca.pem
# Usage: package_host.py [FILE] [--folder DIR] [--port 39790] [--certs DIR] [--url URL]
#   FILE is served at URL (the installer's package). DIR's files answer the document hosts; every answer is computed
#   from them and a name DIR lacks gets 404:
#   docs.google.com/document/d/ID/export?format=docx, .../d/e/ID/pub?output=docx DIR/ID.docx
#   docs.google.com/spreadsheets/d/ID/export?format=xlsx, .../d/e/ID/pub?output=xlsx DIR/ID.xlsx
#   docs.google.com/spreadsheets/d/[e/]ID/export?format=csv, .../pub?output=csv   DIR/ID.csv (any gid)
#   docs.google.com/spreadsheets/d/[e/]ID/pubhtml, .../htmlview?gid=G             DIR/ID.csv as a table.waffle, cell
#       background colours from DIR/ID.colors.csv (same shape, CSS colours or empty) when present
#   cloud-api.yandex.net/v1/disk/public/resources[/download]?public_key=https://disk.yandex.ru/d/NAME
#       DIR/NAME (a subfolder answers type dir); its href is downloader.disk.yandex.ru/disk/NAME
#   cloud.mail.ru/api/v2/folder?weblink=/ID/NAME, cloud.mail.ru/api/v2/dispatcher
#       DIR/ID/NAME (a subfolder answers type folder); the dispatcher names cloclo1.cloud.mail.ru,
#       which serves /public/ID/NAME
#   fruitfake.ru/subtitle-prompter/news.json                                       DIR/news.json
import argparse, csv, html, http.server, json, mimetypes, os, re, shutil, ssl, subprocess, tempfile, urllib.parse

NEWS = urllib.parse.urlsplit('https://fruitfake.ru/subtitle-prompter/news.json')  # StringTable.GetString490
GOOGLE, YANDEX_API, YANDEX_GET, MAILRU, MAILRU_GET = ('docs.google.com', 'cloud-api.yandex.net',
                                                     'downloader.disk.yandex.ru', 'cloud.mail.ru', 'cloclo1.cloud.mail.ru')
DOCUMENT_HOSTS = [GOOGLE, YANDEX_API, YANDEX_GET, MAILRU, MAILRU_GET, NEWS.hostname]
p = argparse.ArgumentParser()
p.add_argument('file', nargs='?')
p.add_argument('--folder')
p.add_argument('--port', type=int, default=39790)
p.add_argument('--certs', default=os.path.join(tempfile.gettempdir(), 'package-host'))
p.add_argument('--url', default='https://apps.example/subtitleprompter/downloads/SubtRec_MTC_1.7.9_Windows_x64.zip')
a = p.parse_args()
if not a.file and not a.folder:
    p.error('give FILE, --folder DIR or both')
url = urllib.parse.urlsplit(a.url)
hosts = ([url.hostname] if a.file else []) + (DOCUMENT_HOSTS if a.folder else [])
root = a.folder and os.path.realpath(a.folder)
os.makedirs(a.certs, exist_ok=True)
c = lambda name: os.path.join(a.certs, name)
openssl = lambda *args: subprocess.run(['openssl', *args], check=True, capture_output=True)
openssl('req', '-x509', '-newkey', 'rsa:2048', '-nodes', '-days', '30', '-keyout', c('ca.key'), '-out', c('ca.pem'),
        '-subj', '/CN=package-host stand-in CA', '-addext', 'basicConstraints=critical,CA:TRUE', '-addext', 'keyUsage=critical,keyCertSign')
openssl('req', '-newkey', 'rsa:2048', '-nodes', '-keyout', c('host.key'), '-out', c('host.csr'), '-subj', '/CN=' + hosts[0])
with open(c('host.ext'), 'w') as f:
    f.write('subjectAltName=' + ','.join('DNS:' + h for h in hosts) + '\nextendedKeyUsage=serverAuth\n')
openssl('x509', '-req', '-days', '30', '-in', c('host.csr'), '-CA', c('ca.pem'), '-CAkey', c('ca.key'), '-CAcreateserial',
        '-extfile', c('host.ext'), '-out', c('host.pem'))
tls = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
tls.load_cert_chain(c('host.pem'), c('host.key'))


def local(name):
    """DIR/name when it exists inside DIR, else None."""
    path = os.path.realpath(os.path.join(root, name.strip('/')))
    return path if path.startswith(root + os.sep) and os.path.exists(path) else None


def read_csv(path):
    with open(path, newline='', encoding='utf-8-sig', errors='replace') as f:
        return list(csv.reader(f))


def waffle(path, colours, gid):
    """A published Google sheet page: table.waffle, row headers th id=GIDR<row>, one td per CSV cell."""
    colours = read_csv(colours) if colours else []
    colour = lambda r, i: colours[r][i] if r < len(colours) and i < len(colours[r]) else ''
    style = lambda r, i: f' style="background-color:{html.escape(colour(r, i))}"' if colour(r, i) else ''
    td = lambda r, i, v: f'<td{style(r, i)}>{html.escape(v)}</td>'
    rows = ''.join(f'<tr><th id="{gid}R{r}">{r + 1}</th>' + ''.join(td(r, i, v) for i, v in enumerate(row)) + '</tr>'
                   for r, row in enumerate(read_csv(path)))
    return (f'<!DOCTYPE html><html><head><meta charset="utf-8"></head><body>'
            f'<table class="waffle"><tbody>{rows}</tbody></table></body></html>')


def documents(host, path, q):
    """(status, content type, bytes or a file's path) for a document host's GET, None for an unknown address."""
    js = lambda status, value: (status, 'application/json; charset=utf-8', json.dumps(value, ensure_ascii=False).encode())
    found = lambda f: f and os.path.isfile(f) and (200, mimetypes.guess_type(f)[0] or 'application/octet-stream', f)
    m = re.fullmatch(r'/(document|spreadsheets)/d/(?:e/)?([\w-]+)/(export|pub|pubhtml|htmlview)', path)
    if host == GOOGLE and m:
        kind, id, op = m.groups()
        if op == 'export' or q.get('output'):
            return found(local(id + '.' + (q.get('format') or q.get('output', ''))))
        f = kind == 'spreadsheets' and local(id + '.csv')
        return f and (200, 'text/html; charset=utf-8', waffle(f, local(id + '.colors.csv'), q.get('gid', '0')).encode())
    if host == YANDEX_API and path in ('/v1/disk/public/resources', '/v1/disk/public/resources/download'):
        key = q.get('public_key', '')
        name = re.sub(r'^https://[^/]+/(?:[di]/)?', '', key)
        f = local(name)
        if not f or path.endswith('/download') and not os.path.isfile(f):
            return js(404, {'message': 'Не удалось найти запрошенный ресурс.', 'description': 'Resource not found.',
                            'error': 'DiskNotFoundError'})
        if path.endswith('/download'):
            href = f'https://{YANDEX_GET}/disk/{urllib.parse.quote(name)}'
            return js(200, {'href': href, 'method': 'GET', 'templated': False})
        info = {'public_key': key, 'name': os.path.basename(f), 'type': 'dir' if os.path.isdir(f) else 'file'}
        return js(200, info if os.path.isdir(f) else {**info, 'size': os.path.getsize(f)})
    if host == YANDEX_GET and path.startswith('/disk/'):
        return found(local(urllib.parse.unquote(path[len('/disk/'):])))
    if host == MAILRU and path == '/api/v2/folder':
        weblink = q.get('weblink', '').strip('/')
        f = local(weblink)
        if not f:
            return js(404, {'status': 404, 'body': {'home': {'error': 'not_exists', 'value': weblink}}})
        kind = 'folder' if os.path.isdir(f) else 'file'
        body = {'type': kind, 'kind': kind, 'name': os.path.basename(f), 'weblink': weblink}
        return js(200, {'status': 200, 'body': body if os.path.isdir(f) else {**body, 'size': os.path.getsize(f)}})
    if host == MAILRU and path == '/api/v2/dispatcher':
        return js(200, {'status': 200, 'body': {'get': [{'count': '1', 'url': f'https://{MAILRU_GET}/'}]}})
    if host == MAILRU_GET and path.startswith('/public/'):
        return found(local(urllib.parse.unquote(path[len('/public/'):])))
    if host == NEWS.hostname and path == NEWS.path:
        return found(local(os.path.basename(NEWS.path)))


class Handler(http.server.BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'

    def do_CONNECT(self):
        if self.path.split(':')[0] not in hosts:
            return self.send_error(502)
        self.send_response(200, 'Connection Established')
        self.end_headers()
        self.close_connection = True
        try:
            Handler(tls.wrap_socket(self.connection, server_side=True), self.client_address, self.server)
        except (ssl.SSLError, OSError) as e:
            self.log_message('TLS: %s', e)

    def do_GET(self):
        host = (self.headers.get('Host') or '').split(':')[0].lower()
        u = urllib.parse.urlsplit(self.path)
        if a.file and host == url.hostname and u.path == url.path:
            answer = 200, 'application/zip', a.file
        else:
            answer = a.folder and documents(host, u.path, dict(urllib.parse.parse_qsl(u.query)))
        if not answer:
            return self.send_error(404)
        status, kind, body = answer
        self.send_response(status)
        self.send_header('Content-Type', kind)
        self.send_header('Content-Length', str(os.path.getsize(body) if isinstance(body, str) else len(body)))
        self.end_headers()
        if isinstance(body, bytes):
            return self.wfile.write(body)
        with open(body, 'rb') as f:
            shutil.copyfileobj(f, self.wfile)


if a.file:
    print(f'serving {a.file} as {a.url}')
if a.folder:
    print(f'serving {a.folder} as ' + ', '.join(DOCUMENT_HOSTS))
print(f'HTTPS_PROXY=http://127.0.0.1:{a.port} SSL_CERT_FILE={c("ca.pem")}', flush=True)
http.server.ThreadingHTTPServer(('127.0.0.1', a.port), Handler).serve_forever()
