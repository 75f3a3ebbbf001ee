#!/bin/sh
# Builds the native stand-ins (needs gcc and libsqlite3-dev) into stubs/native/bin/:
# libmillecab.so, librgregole.so, libdedfox.so. Copy them beside the .exe / test .dll.
set -e
cd "$(dirname "$0")"
mkdir -p bin
gcc -shared -fPIC -O2 -Wall -o bin/libdedfox.so dedfox.c
gcc -shared -fPIC -O2 -Wall -o bin/libmillecab.so millecab.c -lsqlite3 -ldl
gcc -shared -fPIC -O2 -Wall -o bin/librgregole.so rgregole.c -lsqlite3 -ldl
