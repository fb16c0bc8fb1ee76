#!/usr/bin/env python3
# Stand-in for the installer's package host (the https address in 001_Installer's PackageDownloader).
# An HTTP proxy on 127.0.0.1: CONNECT to the package's host is answered with TLS under a certificate from a CA
# made here with openssl; GET of the package's path serves a local file. The installer reaches it unchanged through
#   HTTPS_PROXY=http://127.0.0.1:PORT SSL_CERT_FILE=CERTS/ca.pem
# Usage: package_host.py FILE [--port 39790] [--certs DIR] [--url URL]
import argparse, http.server, os, shutil, ssl, subprocess, tempfile, urllib.parse

p = argparse.ArgumentParser()
p.add_argument('file')
p.add_argument('--port', type=int, default=39790)
p.add_argument('--certs', default=os.path.join(tempfile.gettempdir(), 'package-host'))
p.add_argument('--url', default='https://apps.example/subtitleprompter/downloads/SubtRec_MTC_1.7.9_Windows_x64.zip')
a = p.parse_args()
url = urllib.parse.urlsplit(a.url)
os.makedirs(a.certs, exist_ok=True)
c = lambda name: os.path.join(a.certs, name)
openssl = lambda *args: subprocess.run(['openssl', *args], check=True, capture_output=True)
openssl('req', '-x509', '-newkey', 'rsa:2048', '-nodes', '-days', '30', '-keyout', c('ca.key'), '-out', c('ca.pem'),
        '-subj', '/CN=package-host stand-in CA', '-addext', 'basicConstraints=critical,CA:TRUE', '-addext', 'keyUsage=critical,keyCertSign')
openssl('req', '-newkey', 'rsa:2048', '-nodes', '-keyout', c('host.key'), '-out', c('host.csr'), '-subj', '/CN=' + url.hostname)
with open(c('host.ext'), 'w') as f:
    f.write(f'subjectAltName=DNS:{url.hostname}\nextendedKeyUsage=serverAuth\n')
openssl('x509', '-req', '-days', '30', '-in', c('host.csr'), '-CA', c('ca.pem'), '-CAkey', c('ca.key'), '-CAcreateserial',
        '-extfile', c('host.ext'), '-out', c('host.pem'))
tls = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
tls.load_cert_chain(c('host.pem'), c('host.key'))


class Handler(http.server.BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'

    def do_CONNECT(self):
        if self.path.split(':')[0] != url.hostname:
            return self.send_error(502)
        self.send_response(200, 'Connection Established')
        self.end_headers()
        self.close_connection = True
        try:
            Handler(tls.wrap_socket(self.connection, server_side=True), self.client_address, self.server)
        except (ssl.SSLError, OSError) as e:
            self.log_message('TLS: %s', e)

    def do_GET(self):
        if urllib.parse.urlsplit(self.path).path != url.path:
            return self.send_error(404)
        self.send_response(200)
        self.send_header('Content-Type', 'application/zip')
        self.send_header('Content-Length', str(os.path.getsize(a.file)))
        self.end_headers()
        with open(a.file, 'rb') as f:
            shutil.copyfileobj(f, self.wfile)


print(f'serving {a.file} as {a.url}\nHTTPS_PROXY=http://127.0.0.1:{a.port} SSL_CERT_FILE={c("ca.pem")}', flush=True)
http.server.ThreadingHTTPServer(('127.0.0.1', a.port), Handler).serve_forever()
