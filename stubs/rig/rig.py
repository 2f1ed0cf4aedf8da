#!/usr/bin/env python3
"""Stand-in for the rig, a device that is not here: a GT100RS turbojet trainer (default) or a
VDAS data hub (--hub), reached over a serial line.

It opens a pseudo-terminal and links it as COM<port> in the program's working folder (Mono's
SerialPort opens PortName as a path), then speaks the device's protocol on it, taking the values
it sends from a readings file: a header line naming the channels, then one line per reading;
it loops over the file.
  GT100RS: "Ready.." at start; ':' after '3'; the version bytes after "4g"; reads the
  configuration commands; after "4c" a 'K' and 64 data bytes about every 100 ms; "4d" stops.
  A unit reset (signal USR1) stops sampling and repeats "Ready.." every 20 ms until '3'
  (the program looks for it once more than 200 bytes wait). Na is given in % open.
  Hub: "TAGHUB" and the version after the first space, then every 100 ms a "TAGDEV" block for
  the device and the instance of each reading, ended by "TAGDOG"; after a second without a
  space from the program it stops and waits for the next first space.
"""
import argparse, csv, os, select, signal, sys, time, tty

HERE = os.path.dirname(os.path.abspath(__file__))
# GT100RS frame: channel -> (byte offset, multiplier); 16-bit signed, low byte first, volts x 3276.8.
GT_CHANNELS = {"T5": (10, 200), "P5": (12, 200), "mfa": (14, 2), "Ta": (34, 200), "T1": (36, 200),
               "T2": (38, 200), "T3a": (40, 200), "T3b": (42, 200), "T4": (44, 200), "dP1": (46, 20),
               "P2": (48, 2), "P3": (50, 2), "P4": (52, 200), "Pa": (54, 200), "N1": (56, 20),
               "mf": (58, 2), "F": (60, 20), "Na": (62, 1)}
# Hub test box (device 41): channel -> (byte offset, multiplier); 16-bit sign-magnitude, high byte first.
HUB_CHANNELS = {"Temperature 1": (0, 0.1), "Temperature 2": (2, 0.1), "Temperature 3": (4, 0.1),
                "Temperature 4": (6, 0.1), "Flow": (8, 0.01)}
ARG_BYTES = {ord("e"): 2, ord("h"): 2, ord("b"): 1, ord("a"): 1, ord("s"): 1}


def read_readings(path):
    with open(path, newline="") as f:
        return list(csv.DictReader(f))


def gt_frame(reading):
    frame = bytearray(64)
    for name, (offset, mult) in GT_CHANNELS.items():
        if name in reading:
            value = float(reading[name])
            if name == "Na":  # the program shows (volts + 33) / 40 x 100 % open
                value = value * 0.4 - 33
            code = max(-32768, min(32767, round(value / mult * 3276.8)))
            frame[offset], frame[offset + 1] = code & 0xFF, (code >> 8) & 0xFF
    return b"K" + bytes(frame)


def hub_block(reading, device):
    payload = bytearray(10)
    for name, (offset, mult) in HUB_CHANNELS.items():
        if name in reading:
            value = float(reading[name])
            code = min(0x7FFE, round(abs(value) / mult)) | (0x8000 if value < 0 else 0)  # 0x7FFF: over range
            payload[offset], payload[offset + 1] = code >> 8, code & 0xFF
    instance = int(reading["instance"])
    header = bytes([0, device & 0xFF, ((device & 0x100) >> 1) | (instance & 0x0F)])
    return b"TAGDEV" + header + bytes(payload) + b"TAGDOG"


def main():
    p = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    p.add_argument("--hub", action="store_true", help="speak the VDAS hub protocol")
    p.add_argument("--port", type=int, default=1, help="the n of COMn (default 1)")
    p.add_argument("--dir", default=".", help="the program's working folder (default .)")
    p.add_argument("--readings", help="readings file (default: the sample beside this script)")
    p.add_argument("--device", type=int, default=41, help="hub mode: device ID (default 41)")
    p.add_argument("--version", default="V1.00", help="hub mode: version text")
    a = p.parse_args()
    readings = read_readings(a.readings or os.path.join(HERE, "hub-readings.csv" if a.hub else "gt100rs-readings.csv"))

    master, slave = os.openpty()
    tty.setraw(slave)
    link = os.path.join(a.dir, "COM%d" % a.port)
    if os.path.islink(link):
        os.unlink(link)
    os.symlink(os.ttyname(slave), link)
    print("rig: %s -> %s" % (link, os.ttyname(slave)), flush=True)

    sending, index, pending, next_send, last_rx, resetting = False, 0, b"", 0.0, 0.0, False
    if not a.hub:
        os.write(master, b"Ready..")

    def reset(*_):
        nonlocal sending, resetting
        sending, resetting = False, True
    signal.signal(signal.SIGUSR1, reset)
    signal.signal(signal.SIGTERM, lambda *_: sys.exit())  # so that the link is removed
    try:
        while True:
            ready, _, _ = select.select([master], [], [], 0.02)
            now = time.monotonic()
            if ready:
                pending += os.read(master, 1024)
                last_rx = now
            elif a.hub and sending and now - last_rx > 1:
                sending = False
            if resetting:
                os.write(master, b"Ready..")
            while pending:
                c = pending[0]
                if a.hub:
                    pending = pending[1:]
                    if c == 0x20 and not sending:
                        os.write(master, b"TAGHUB" + a.version.encode()[:5].ljust(5))
                        sending = True
                    continue
                if c == ord("3"):
                    pending, resetting = pending[1:], False
                    os.write(master, b":")
                elif c == ord("4"):
                    if len(pending) < 2:
                        break
                    cmd = pending[1]
                    need = 2 + ARG_BYTES.get(cmd, 0)
                    if len(pending) < need:
                        break
                    pending = pending[need:]
                    if cmd == ord("g"):
                        os.write(master, bytes([0x6D, 0xA9, 0x0F, 1, 0, 0, 0, 0]))
                    elif cmd == ord("c"):
                        sending = True
                    elif cmd == ord("d"):
                        sending = False
                else:
                    pending = pending[1:]
            if sending and now >= next_send:
                reading = readings[index % len(readings)]
                os.write(master, hub_block(reading, a.device) if a.hub else gt_frame(reading))
                index, next_send = index + 1, now + 0.1
    except (KeyboardInterrupt, OSError):
        pass
    finally:
        if os.path.islink(link):
            os.unlink(link)


if __name__ == "__main__":
    sys.exit(main())
