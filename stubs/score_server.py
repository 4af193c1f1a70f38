#!/usr/bin/env python3
# A stand-in for the game's score server (scores.example), which can't be had. Usage: score_server.py PORT
# Point the game at it with http_proxy=http://127.0.0.1:PORT; the game's URLs stay as they are.
# addScore.php stores the posted score (in memory) and answers its new id. scores.php answers the XML the
# game's HighScoreList reads: SCORELIST DIPLOMAT (won, threat < 300, fewest turns first), WAR (threat >= 300,
# highest threat first), flagged scores left out of both, and PERSONAL_DIPLO / PERSONAL_WAR holding the score
# whose id was asked for.
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit
from xml.sax.saxutils import quoteattr

FIELDS = ("ProbeName", "PlanetName", "Flagged", "Won", "Threat", "Turns", "ProbeMass")
TOP = 10
scores = []


def number(form, name):
    try:
        return int(form.get(name, ["0"])[0])
    except ValueError:
        return 0


def score_xml(score):
    return "<SCORE" + "".join(" %s=%s" % (f, quoteattr(str(score[f]))) for f in FIELDS) + " />"


def score_list(list_id, items):
    return '<SCORELIST ID="%s">%s</SCORELIST>' % (list_id, "".join(score_xml(s) for s in items))


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def do_POST(self):
        length = int(self.headers.get("Content-Length", 0))
        form = parse_qs(self.rfile.read(length).decode("utf-8"), keep_blank_values=True)
        page = urlsplit(self.path).path.rsplit("/", 1)[-1]
        if page == "addScore.php":
            score = {f: form.get(f, [""])[0] for f in ("ProbeName", "PlanetName")}
            score["Flagged"] = form.get("Flagged", [""])[0].lower() == "true"
            score["Won"] = form.get("Won", [""])[0].lower() == "true"
            for f in ("Threat", "Turns", "ProbeMass"):
                score[f] = number(form, f)
            scores.append(score)
            self.answer(str(len(scores)))
        elif page == "scores.php":
            public = [s for s in scores if not s["Flagged"]]
            diplo = sorted((s for s in public if s["Won"] and s["Threat"] < 300), key=lambda s: s["Turns"])
            war = sorted((s for s in public if s["Threat"] >= 300), key=lambda s: -s["Threat"])
            body = score_list("DIPLOMAT", diplo[:TOP]) + score_list("WAR", war[:TOP])
            wanted = number(form, "ID")
            if 1 <= wanted <= len(scores):
                mine = scores[wanted - 1]
                body += score_list("PERSONAL_WAR" if mine["Threat"] >= 300 else "PERSONAL_DIPLO", [mine])
            self.answer("<SCORES>" + body + "</SCORES>")
        else:
            self.send_error(404)

    def answer(self, text):
        data = text.encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
