#!/usr/bin/env bash
# Builds the solution and runs every test assembly (bin/*.Tests.dll) with xunit's console runner
# under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Main.slnx -nologo -v q
# The block library the drawing jobs load, installed where the code reads it: <Common Files>\TALNORIO Blöcke\
# (and its Vehicles\), under Mono (Common Files is "") /TALNORIO Blöcke/
cp -r "031_CadPluginCommon/TALNORIO Blöcke" /
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
export MONO_IOMAP=all
# Mono's X input method is not safe for dialogs on two threads (001's waiting window): off
export MONO_WINFORMS_XIM_STYLE=disabled
xvfb-run -a mono "$runner" bin/*.Tests.dll -parallel none -noshadow -noappdomain
