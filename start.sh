#!/bin/bash
# Starts the program: installs what is missing and builds (setup.sh), starts the rig stand-in
# (stubs/rig/rig.py, GT100RS protocol with its sample readings) on COM1 in bin/, then VDAS.exe in
# bin/ with the serial-line shim, under the user's display or under Xvfb when there is none.
# Arguments go to VDAS.exe (e.g. "diagnostic", or a data file to open).
cd "$(dirname "$0")"
./setup.sh || exit 1
python3 stubs/rig/rig.py --dir bin &
rig=$!
trap 'kill $rig 2>/dev/null' EXIT
cd bin
export MONO_IOMAP=all LD_PRELOAD="$PWD/ptyshim.so"
if [ -n "$DISPLAY" ]; then
	mono VDAS.exe "$@"
else
	xvfb-run -a -s "-screen 0 1280x1024x24" mono VDAS.exe "$@"
fi
