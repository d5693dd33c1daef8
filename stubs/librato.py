# A stand-in for the Librato Metrics API, serving only the calls that MetricsManager makes.
import json
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer

METRICS = {}


class Handler(BaseHTTPRequestHandler):
    def parse_request(self):
        if super().parse_request():
            if self.headers.get('Authorization', '').startswith('Basic '):
                return True
            self.answer(401, 'no Basic auth')

    def do_PUT(self):
        metric = METRICS[self.path.split('/')[-1]] = self.body()
        self.answer(200, metric)

    def do_POST(self):
        gauges = self.body()['gauges']
        for gauge in gauges:
            METRICS[gauge['name']].setdefault('measurements', []).append(gauge['value'])
        self.answer(200, gauges)

    def do_DELETE(self):
        name = self.path.split('/')[-1]
        self.answer(200 if name in METRICS else 404, METRICS.pop(name, 'no such metric'))

    def body(self):
        return json.loads(self.rfile.read(int(self.headers['Content-Length'])))

    def answer(self, status, what):
        print(self.command, self.path, status, what, flush=True)
        self.send_response(status)
        self.end_headers()


HTTPServer(('127.0.0.1', int(sys.argv[1]) if sys.argv[1:] else 8080), Handler).serve_forever()
