#!/bin/bash
# Installs what is missing (Debian packages), installs the large display's "ELNODOR LCD" font for
# fontconfig, starts the print service with its PDF printer (the printer's stand-in: printing writes
# PDF files to ~/PDF), builds every project into bin/ and the serial-line shim bin/ptyshim.so
# (stubs/rig/ptyshim.c).
cd "$(dirname "$0")"
need=""
for p in mono-complete xvfb xauth cups printer-driver-cups-pdf cups-client gcc python3 xdotool fontconfig; do
	dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
	apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null || exit 1
fi
fonts="$HOME/.local/share/fonts"
if ! cmp -s ELNODOR/src/UI/Resources/ELNODOR_LCD.ttf "$fonts/ELNODOR_LCD.ttf"; then
	mkdir -p "$fonts" && cp ELNODOR/src/UI/Resources/ELNODOR_LCD.ttf "$fonts/" && fc-cache -f "$fonts" || exit 1
fi
if ! lpstat -r 2>/dev/null | grep -q "is running"; then
	/usr/sbin/cupsd
	for i in $(seq 20); do lpstat -r 2>/dev/null | grep -q "is running" && break; sleep 0.5; done
fi
if ! lpstat -d 2>/dev/null | grep -q PDF; then
	lpadmin -p PDF -v cups-pdf:/ -E -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd 2>/dev/null && lpadmin -d PDF || exit 1
fi
dotnet build ELNODOR.slnx -nologo -v q || exit 1
gcc -shared -fPIC -o bin/ptyshim.so stubs/rig/ptyshim.c -ldl || exit 1
