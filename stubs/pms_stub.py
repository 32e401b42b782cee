#!/usr/bin/env python3
# 酒店PMS的替身（stand-in），不是真正的PMS：只为在本机试运行话单发送。
# 它接收 ServerSender 的 HTTP 请求（GET /rest/create_phone_bill?bill[...]）
# 和 ClientSender 的 TCP 报文（<IpmsRequest><PhoneBill>...</PhoneBill></IpmsRequest>），
# 打印收到的每条话单；话单有 id、主叫和被叫时回复 "200"，否则回复 "500"。
# 用法: python3 stubs/pms_stub.py [HTTP端口 8080] [TCP端口 9102]，只监听 127.0.0.1
import re
import socketserver
import sys
import threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qsl, urlsplit


def answer(bill):
    print("收到话单:", bill, flush=True)
    return "200" if bill.get("id") and bill.get("call_number") and bill.get("called_number") else "500"


class HttpHandler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        if url.path != "/rest/create_phone_bill":
            self.send_error(404)
            return
        bill = {k[5:-1]: v for k, v in parse_qsl(url.query, keep_blank_values=True)
                if k.startswith("bill[") and k.endswith("]")}
        body = answer(bill).encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


class TcpHandler(socketserver.BaseRequestHandler):
    def handle(self):
        # ClientSender 保持连接，每发一条话单等待一个回复
        buffer = ""
        while True:
            data = self.request.recv(4096)
            if not data:
                return
            buffer += data.decode("utf-8", "replace")
            while "</IpmsRequest>" in buffer:
                request, buffer = buffer.split("</IpmsRequest>", 1)
                names = {"ID": "id", "CallNumber": "call_number", "CalledNumber": "called_number"}
                bill = {names.get(k, k): v for k, v in re.findall(r"<(\w+)>([^<]*)</\1>", request)}
                self.request.sendall(answer(bill).encode())


def main():
    http_port = int(sys.argv[1]) if len(sys.argv) > 1 else 8080
    tcp_port = int(sys.argv[2]) if len(sys.argv) > 2 else 9102
    ThreadingHTTPServer.allow_reuse_address = True
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    socketserver.ThreadingTCPServer.daemon_threads = True
    http = ThreadingHTTPServer(("127.0.0.1", http_port), HttpHandler)
    tcp = socketserver.ThreadingTCPServer(("127.0.0.1", tcp_port), TcpHandler)
    threading.Thread(target=tcp.serve_forever, daemon=True).start()
    print("PMS替身: HTTP 127.0.0.1:%d, TCP 127.0.0.1:%d" % (http_port, tcp_port), flush=True)
    http.serve_forever()


if __name__ == "__main__":
    main()
