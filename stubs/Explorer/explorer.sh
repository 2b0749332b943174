#!/bin/sh
# Windows has explorer.exe on PATH. The build copies this script to bin/path/explorer.exe and the
# host stand-in puts bin/path/ on PATH: it runs the Explorer stand-in (Mono runs a .NET program
# found on PATH only from the working folder).
exec mono "$(dirname "$0")/../explorer.exe" "$@"
