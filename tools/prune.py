#!/usr/bin/env python3
"""Keeps src/Game.csproj's list of files left out of the build.

Starts from an empty list (or, with --keep, from the current one), builds src/,
leaves out every file that has an error and builds again, until the build is
clean. Each left-out file is written with the names it waits for.
"""
import re, subprocess, sys, os, collections

ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
PROJ = os.path.join(ROOT, "src", "Game.csproj")
GROUP = re.compile(r'(  <ItemGroup Label="Excluded"[^>]*>\n)(.*?)(  </ItemGroup>\n)', re.S)
ERR = re.compile(r"^(.*?)\((\d+),\d+\): error (CS\d+): (.*?)(?: \[.*\])?$")
NAME = re.compile(r"'([A-Za-z_][\w.<>`]*)'")

def write(entries):
    s = open(PROJ).read()
    body = "".join('    <Compile Remove="%s" /> <!-- %s -->\n' % (f, why) for f, why in sorted(entries.items()))
    s = GROUP.sub(lambda m: m.group(1) + body + m.group(3), s)
    open(PROJ, "w").write(s)

def current():
    s = open(PROJ).read()
    return dict(re.findall(r'<Compile Remove="([^"]+)" /> <!-- (.*?) -->', GROUP.search(s).group(2)))

def build():
    r = subprocess.run(["dotnet", "build", PROJ, "-nologo", "-v", "q", "-clp:NoSummary", "-p:GenerateFullPaths=true"],
                       capture_output=True, text=True)
    errs = collections.defaultdict(list)
    for line in r.stdout.splitlines():
        m = ERR.match(line.strip())
        if m:
            errs[m.group(1)].append((m.group(3), m.group(4)))
    return r.returncode, errs

def main():
    entries = current() if "--keep" in sys.argv else {}
    srcdir = os.path.join(ROOT, "src") + os.sep
    while True:
        write(entries)
        rc, errs = build()
        if rc == 0 and not errs:
            break
        outside = [f for f in errs if not f.startswith(srcdir)]
        if outside:
            for f in outside:
                for e in errs[f][:20]:
                    print(f, *e)
            sys.exit("errors outside src/")
        if not errs:
            sys.exit("build failed without compiler errors")
        for f, es in errs.items():
            names = []
            for code, msg in es:
                if code in ("CS0246", "CS0234", "CS0103", "CS0117", "CS1061", "CS0426", "CS0115", "CS0535"):
                    for n in NAME.findall(msg)[:1]:
                        if n not in names:
                            names.append(n)
            why = "waits for " + ", ".join(names[:6]) if names else "errors: " + ", ".join(sorted({c for c, _ in es})[:4])
            entries[os.path.relpath(f, os.path.join(ROOT, "src"))] = why.replace("--", "-")
        print("left out:", len(entries), flush=True)
    print("in the build:", sum(1 for _ in iter_cs(srcdir)) - len(entries), "left out:", len(entries))

def iter_cs(d):
    for dp, _, fs in os.walk(d):
        if "/obj" in dp or "/bin" in dp:
            continue
        for f in fs:
            if f.endswith(".cs"):
                yield f

main()
