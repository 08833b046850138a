#!/usr/bin/env python3
"""Writes Jam2.xnb and JamStatic.xnb: MonoGame cannot compile effects on Linux, so these are
written by hand in the XNB/MGFX layout MonoGame 3.8.3's EffectReader reads. Each effect declares
the parameters the game sets and one technique with one pass and no shaders."""
import struct

def string(s):
    data = s.encode('utf-8')
    n, out = len(data), b''
    while n >= 0x80:
        out += bytes([n & 0x7f | 0x80]); n >>= 7
    return out + bytes([n]) + data

def mgfx(textures, floats):
    body = b'MGFX' + bytes([10, 0]) + struct.pack('<i', 0)  # version 10, OpenGL profile, key
    body += struct.pack('<ii', 0, 0)                           # no constant buffers, no shaders
    body += struct.pack('<i', len(textures) + len(floats))
    for name in textures:   # class Object (3), type Texture2D (7)
        body += bytes([3, 7]) + string(name) + string('') + struct.pack('<i', 0) + bytes([0, 0]) + struct.pack('<ii', 0, 0)
    for name in floats:     # class Scalar (0), type Single (3), 1x1, value 0
        body += bytes([0, 3]) + string(name) + string('') + struct.pack('<i', 0) + bytes([1, 1]) + struct.pack('<iif', 0, 0, 0.0)
    body += struct.pack('<i', 1) + string('Technique1') + struct.pack('<i', 0)
    body += struct.pack('<i', 1) + string('Pass1') + struct.pack('<iii', 0, -1, -1) + bytes([0, 0, 0])
    return body + b'MGFX'

def xnb(path, effect):
    content = bytes([1]) + string('Microsoft.Xna.Framework.Content.EffectReader, MonoGame.Framework') + struct.pack('<i', 0)
    content += bytes([0, 1]) + struct.pack('<i', len(effect)) + effect
    header = b'XNBd' + bytes([5, 0])
    open(path, 'wb').write(header + struct.pack('<i', len(header) + 4 + len(content)) + content)

xnb('Jam2.xnb', mgfx(['jam_texture'], ['spritesheet_offset_x', 'spritesheet_offset_y', 'spritesheet_width', 'spritesheet_height', 'frame_number_x', 'frame_number_y', 'scroll']))
xnb('JamStatic.xnb', mgfx(['jam_texture'], ['scroll']))
