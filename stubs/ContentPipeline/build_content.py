#!/usr/bin/env python3
# Stands in for the XNA Content Pipeline: the game's art, models and level files are gone, so this
# script holds a readable description of every asset the game loads and writes it as an .xnb file
# in the layout read by the XNA Framework stand-in (stubs/Xna) into JointStrikeFuture/Content/.
# Missing art is a blank placeholder: a texture is its width and height, a font its glyph size, an
# effect nothing, a model a few meshes with a bounding sphere. Run: python3 build_content.py
#
# Layout (little-endian, .NET BinaryWriter conventions): int32 readerCount, readerCount x string
# readerName, then the root object; an object is int32 readerIndex (0 null, k = readerNames[k-1])
# followed by what that reader reads. The project's readers (DogFightBuilder.*, HeightMapInfoReader)
# read their fields raw (ReadSingle, ReadVector3, ...) except where they call ReadObject<T>.
import math
import os
import struct

OUT = os.path.join(os.path.dirname(os.path.abspath(__file__)), "..", "..", "JointStrikeFuture", "Content")

# ---------------------------------------------------------------- writer helpers
def i32(v): return struct.pack("<i", v)
def f32(*vs): return b"".join(struct.pack("<f", v) for v in vs)
def boolean(v): return b"\x01" if v else b"\x00"

def string(s):
    data, n, out = s.encode("utf-8"), len(s.encode("utf-8")), bytearray()
    while True:
        byte, n = n & 0x7F, n >> 7
        out.append(byte | (0x80 if n else 0))
        if not n:
            return bytes(out) + data

def obj(readers, name, payload=b""):
    """An object: the 1-based index of its reader in this file's reader list, then its data."""
    if name not in readers:
        readers.append(name)
    return i32(readers.index(name) + 1) + payload

def null(): return i32(0)

def list_obj(r, items, write_item):
    return obj(r, "List", i32(len(items)) + b"".join(write_item(r, it) for it in items))

def matrix(scale=1.0, translation=(0, 0, 0)):
    tx, ty, tz = translation
    return f32(scale, 0, 0, 0, 0, scale, 0, 0, 0, 0, scale, 0, tx, ty, tz, 1)

def curve(r, keys):
    """Curve of (position, value) keys, PreLoop and PostLoop Constant, Linear tangents, Smooth keys."""
    out = i32(0) + i32(0) + i32(len(keys))
    for k, (pos, val) in enumerate(keys):
        t_in = val - keys[k - 1][1] if k > 0 else 0.0
        t_out = keys[k + 1][1] - val if k < len(keys) - 1 else 0.0
        out += f32(pos, val, t_in, t_out) + i32(0)
    return obj(r, "Curve", out)

def write(path, root):
    """root(readers) returns the root object's bytes; the header lists the readers it used."""
    readers = []
    body = root(readers)
    full = os.path.join(OUT, *path.split("/")) + ".xnb"
    os.makedirs(os.path.dirname(full), exist_ok=True)
    with open(full, "wb") as f:
        f.write(i32(len(readers)) + b"".join(string(n) for n in readers) + body)
    WRITTEN.append(path)

WRITTEN = []

# ---------------------------------------------------------------- fonts, textures, effects, lists
FONTS = {"Arnprior": (24, 40), "xboxControllerSpriteFont": (32, 32)}   # glyph width, line spacing

TEXTURES = {
    "smokeScreenTex": (64, 64), "SelveTia": (512, 256), "LoadingCircle": (128, 128),
    "Controls": (1024, 576), "StarField": (512, 512), "MenuBackground": (1280, 720),
    "PowerMeterBackground": (1024, 256), "blankScreenTex": (4, 4), "LifeMeter": (64, 420),
    "ButtonHighlight": (64, 64), "Medal": (64, 64), "Buttons": (1024, 256), "Energy": (64, 64),
    "Smoke": (64, 64), "powerup": (64, 64), "MissileTex": (32, 64), "WaterNormalMap": (256, 256),
}

EFFECTS = ["Shaders/Projectile", "Shaders/Ocean"]

LEVELS = ["Level1", "Level2"]

# ---------------------------------------------------------------- models
# name: list of meshes (mesh name, bounding-sphere center, radius, effects: True = BasicEffect).
# Each mesh hangs off its own bone under the root bone.
MODELS = {
    "Models/Player1Model": [("fuselage", (0, 0, 0), 4.0, [True]), ("canopy", (0, 0.5, 1), 1.0, [True])],
    "Enemies/enemyTurret": [("turret", (0, 0, 0), 40.0, [False])],
    "Enemies/enemyFighter": [("fighter", (0, 0, 0), 35.0, [True])],
    "Enemies/enemyGunship": [("gunship", (0, 0, 0), 55.0, [False]), ("rotor", (0, 10, 0), 20.0, [False])],
    "Enemies/enemyTank": [("tank", (0, 0, 0), 45.0, [True])],
    "Enemies/enemyCarrier": [("carrier", (0, 0, 0), 40.0, [True])],
    "Enemies/radarTower": [("tower", (0, 20, 0), 60.0, [True])],
    "Enemies/bossFortress": [("hull", (0, 0, 0), 500.0, [False]), ("towers", (0, 60, 0), 300.0, [False])],
    "Enemies/bossStation": [("ring", (0, 0, 0), 520.0, [False]), ("core", (0, 0, 0), 200.0, [False])],
    "Enemies/bossWeakPointModel": [("weakPoint", (0, 0, 0), 1.0, [False])],
}

def model(r, meshes, tag=None):
    out = i32(1 + len(meshes)) + string("root") + i32(-1) + matrix()
    for name, _, _, _ in meshes:
        out += string(name + "Bone") + i32(0) + matrix()
    out += i32(len(meshes))
    for k, (name, center, radius, effects) in enumerate(meshes):
        out += string(name) + i32(k + 1) + f32(*center) + f32(radius) + i32(len(effects))
        out += b"".join(boolean(e) for e in effects)
    return obj(r, "Model", out + (tag(r) if tag else null()))

# ---------------------------------------------------------------- terrain (height maps)
SCALE = 100.0   # terrainScale: world units between height-map points

def height(level, x, z):
    """Gentle hills between -300 and 50 (world x, z); each level has its own phase."""
    p = 0.7 if level == "Level1" else 2.1
    h = -120 + 110 * math.sin(x / 420 + p) * math.cos(z / 610) + 60 * math.sin(z / 900 + x / 1300 + p)
    return max(-300.0, min(50.0, h))

TERRAIN_SIZE = {"Level1": (31, 61), "Level2": (31, 31)}   # points along X, along Z

def heightmap(level):
    w, h = TERRAIN_SIZE[level]
    hs = [[height(level, x * SCALE, z * SCALE) for z in range(h)] for x in range(w)]
    out = f32(SCALE) + i32(w) + i32(h) + b"".join(f32(hs[x][z]) for x in range(w) for z in range(h))
    for x in range(w):
        for z in range(h):
            dx = (hs[min(x + 1, w - 1)][z] - hs[max(x - 1, 0)][z]) / (SCALE * (min(x + 1, w - 1) - max(x - 1, 0)))
            dz = (hs[x][min(z + 1, h - 1)] - hs[x][max(z - 1, 0)]) / (SCALE * (min(z + 1, h - 1) - max(z - 1, 0)))
            n = math.sqrt(dx * dx + 1 + dz * dz)
            out += f32(-dx / n, 1 / n, -dz / n)
    return lambda r: obj(r, "TerrainSpace.HeightMapInfoReader", out)

def terrain_model(level):
    w, h = TERRAIN_SIZE[level]
    W, L = (w - 1) * SCALE, (h - 1) * SCALE
    mesh = [("terrain", (W / 2, -125, L / 2), math.hypot(W / 2, L / 2), [False])]
    return lambda r: model(r, mesh, heightmap(level))

# ---------------------------------------------------------------- levels
# The camera starts at X = heightmapWidth / 2 (1500 on both maps) and Z = 0 and moves +Z at 100/s;
# player 1's lane is X 1700, player 2's X 1300. An enemy wakes when Position.Z < CameraPos.Z + 800;
# a moving one sits at Position + (PathXZ(d), 0, PathYZ(d)), d = 800 + CameraPos.Z - Position.Z.
# Affinity: the player gun that hurts fully (0 laser, 1 bullets, 2 energy, 3 plasma, 4/6 every gun).
# ShootTimer counts frames; it fires while the pulse counter allows (PulseFire 1000 = steadily).
STILL = [(0, 0)]

def enemy(model, pos, kind, shot=1, timer=60, pulse=(1000, 0), affinity=0, life=20, aim_forward=True,
          shots=1, path_x=STILL, path_z=STILL, power_up=False, scale=1.0):
    return dict(model=model, pos=pos, scale=scale, path_x=path_x, path_z=path_z,
                stationary=kind in ("fixed", "prop"), airborne=kind != "ground" and kind != "prop",
                aim_forward=aim_forward, timer=timer, life=life, prop=kind == "prop",
                point_forward=kind in ("fixed", "prop"), shots=shots, shot=shot, pulse=pulse,
                affinity=affinity, power_up=power_up, kind=kind)

def ground_y(level, x, z): return round(height(level, x, z))

LEVEL1_ENEMIES = [
    # fixed turret on player 1's lane, firing steadily down the screen
    enemy("enemyTurret", (1700, 0, 1000), "fixed", shot=1, timer=60, affinity=0, life=20),
    # a prop (radar tower on the ground): takes no shots
    enemy("radarTower", (1100, ground_y("Level1", 1100, 1300), 1300), "prop", affinity=6, life=10, scale=2.0),
    # fighter on a path crossing the screen, aiming at a player
    enemy("enemyFighter", (1000, 0, 1600), "path", shot=2, timer=80, affinity=1, life=15, aim_forward=False,
          path_x=[(0, 0), (750, 400), (1500, 800)], path_z=[(0, 0), (750, -200), (1500, 0)]),
    # pulsing gunship weaving along player 1's lane, three columns in bursts of 3 shots
    enemy("enemyGunship", (1700, 0, 2200), "path", shot=1, timer=20, pulse=(3, 3), affinity=0, life=30, shots=3,
          path_x=[(0, 0), (600, -100), (1200, 100), (1500, 0)], path_z=[(0, 0), (1500, 900)]),
    # fighter weaving on player 2's lane
    enemy("enemyFighter", (1300, 0, 2800), "path", shot=1, timer=70, affinity=1, life=15,
          path_x=[(0, 0), (500, -150), (1000, 150), (1500, 0)], path_z=[(0, 0), (1500, 600)]),
    # ground tank driving across the map, aiming at a player in pulses
    enemy("enemyTank", (2000, ground_y("Level1", 2000, 2600), 2600), "ground", shot=3, timer=100, pulse=(2, 4),
          affinity=2, life=25, aim_forward=False,
          path_x=[(0, 0), (750, -300), (1500, -500)], path_z=[(0, 0), (750, 300), (1500, 500)]),
    # ground tank on player 1's lane, driving down the screen and firing forward
    enemy("enemyTank", (1700, ground_y("Level1", 1700, 3000), 3000), "ground", shot=1, timer=90, affinity=0,
          life=20, path_x=STILL, path_z=[(0, 0), (1500, -400)]),
    # power-up carrier on player 1's lane: drops a laser power-up (its Affinity 0)
    enemy("enemyCarrier", (1700, 0, 3400), "path", shot=1, timer=120, affinity=0, life=10, power_up=True,
          path_x=STILL, path_z=[(0, 0), (1500, 750)]),
    # power-up carrier left of centre: hurt by every gun, drops a rocket power-up (Affinity 4)
    enemy("enemyCarrier", (1100, 0, 3800), "path", shot=0, timer=120, affinity=4, life=10, power_up=True,
          path_x=[(0, 0), (1500, 300)], path_z=[(0, 0), (1500, 600)]),
    # second prop further on
    enemy("radarTower", (2300, ground_y("Level1", 2300, 4200), 4200), "prop", affinity=6, life=10, scale=2.0),
    # fixed turret aiming at a player, plasma
    enemy("enemyTurret", (2200, 0, 4400), "fixed", shot=3, timer=90, affinity=3, life=25, aim_forward=False),
    # fixed pulsing turret on player 1's lane guarding the boss
    enemy("enemyTurret", (1700, 0, 4500), "fixed", shot=0, timer=30, pulse=(3, 3), affinity=0, life=20),
]

LEVEL2_ENEMIES = [
    enemy("enemyFighter", (1700, 0, 1000), "path", shot=1, timer=60, affinity=0, life=15,
          path_x=[(0, 0), (750, 120), (1500, 0)], path_z=[(0, 0), (1500, 700)]),
    enemy("radarTower", (1900, ground_y("Level2", 1900, 1500), 1500), "prop", affinity=6, life=10, scale=2.0),
    enemy("enemyTank", (1400, ground_y("Level2", 1400, 1800), 1800), "ground", shot=3, timer=100, pulse=(2, 4),
          affinity=2, life=25, aim_forward=False,
          path_x=[(0, 0), (750, 300), (1500, 500)], path_z=[(0, 0), (750, 400), (1500, 800)]),
    enemy("enemyCarrier", (1700, 0, 2400), "path", shot=1, timer=120, affinity=0, life=10, power_up=True,
          path_x=STILL, path_z=[(0, 0), (1500, 750)]),
    enemy("enemyGunship", (1500, 0, 3600), "path", shot=2, timer=20, pulse=(3, 3), affinity=3, life=30, shots=3,
          path_x=[(0, 0), (500, 300), (1000, -300), (1500, 0)], path_z=[(0, 0), (1500, 900)]),
    enemy("enemyTurret", (1700, 0, 4300), "fixed", shot=0, timer=45, affinity=0, life=20, aim_forward=False),
]

def gun(type, x, z, power, reload, burst, pause, aim):
    return dict(type=type, pos=(x, 0, z), power=power, reload=reload, burst=burst, pause=pause, aim=aim,
                direction=(0, 0, -1), radius=60.0, life=60, timer=1.0)

def weak(type, x, z): return dict(type=type, pos=(x, 0, z), life=100, radius=120.0, damage_time=0.0)

BOSS1 = dict(mesh="bossFortress", emitter_reload=0.5, explosion_scale=15.0, mobile=False, moving_offset=400.0,
             rotation_y=0.0, position=(1500, 0, 5500), scale=(1, 1, 1), centered=True,
             emitters=[((-250, 50, 100), 0.5, (0, 0, -1)), ((250, 50, 100), 0.8, (0, 0, -1)),
                       ((0, 80, 250), 1.1, (0, 0, -1))],
             guns=[gun(0, -420, -150, 1, 0.8, 5, 3, True), gun(1, 0, -200, 3, 1.0, 4, 4, False),
                   gun(3, 320, -180, 3, 0.7, 6, 5, False), gun(2, 480, -150, 1, 1.0, 4, 3, True)],
             weak_points=[weak(0, 200, -50), weak(3, 0, 100), weak(2, -200, -50)])

BOSS2 = dict(mesh="bossStation", emitter_reload=0.5, explosion_scale=15.0, mobile=False, moving_offset=400.0,
             rotation_y=0.3, position=(1500, 0, 5000), scale=(1, 1, 1), centered=True,
             emitters=[((-300, 50, 0), 0.5, (0, 0, -1)), ((300, 50, 0), 0.9, (0, 0, -1))],
             guns=[gun(1, 0, -300, 3, 1.0, 5, 4, False), gun(3, -400, -200, 2, 0.6, 6, 4, True)],
             weak_points=[weak(0, 250, 0), weak(2, -250, 0), weak(3, 0, 250)])

WATER = dict(bump_height=2.0, bump_speed=(0.0, 0.5), texture_scale=(4.0, 4.0), fresnel_bias=0.5,
             fresnel_power=0.5, hdr=1.0, deep=(0.0, 0.2, 0.4, 1.0), shallow=(0.0, 0.5, 0.6, 1.0),
             reflection=(0.9, 0.9, 1.0, 1.0), reflection_amount=0.5, water_amount=0.3,
             wave_amplitude=0.5, wave_frequency=0.1)

LEVEL_DATA = {
    "Level1": dict(width=3000.0, length=6000.0, water_height=-100.0, light_color=(1.0, 1.0, 0.9, 1.0),
                   light_pos=(1500.0, 2000.0, 3000.0), ambient=(0.4, 0.4, 0.5, 1.0), shininess=0.2,
                   specular=0.5, water=WATER, water_active=True, enemies_name="Level1Enemies",
                   sound_events=[("LevelStartComm", 10.0, "Squadron, stay sharp!"),
                                 ("EnemyFightersComm", 600.0, "Enemy fighters ahead!"),
                                 ("GroundForcesComm", 2000.0, "Ground forces below!"),
                                 ("BossIncomingComm", 4200.0, "Boss incoming!")],
                   enemies=LEVEL1_ENEMIES, boss=BOSS1),
    "Level2": dict(width=3000.0, length=3000.0, water_height=-100.0, light_color=(0.9, 0.9, 1.0, 1.0),
                   light_pos=(1500.0, 2500.0, 2000.0), ambient=(0.3, 0.3, 0.45, 1.0), shininess=0.2,
                   specular=0.5, water=WATER, water_active=True, enemies_name="Level2Enemies",
                   sound_events=[("LevelStartComm", 10.0, "Head for orbit, pilots!"),
                                 ("SpaceComm", 3900.0, "Leaving the atmosphere!"),
                                 ("BossIncomingComm", 4300.0, "Enemy station ahead!")],
                   enemies=LEVEL2_ENEMIES, boss=BOSS2),
}

def write_enemy(r, e):
    out = f32(1.0) + obj(r, "Vector3", f32(*e["pos"])) + obj(r, "Matrix", matrix(e["scale"]))
    out += string(e["model"]) + curve(r, e["path_x"]) + curve(r, e["path_z"])
    out += boolean(e["stationary"]) + boolean(e["airborne"]) + boolean(e["aim_forward"]) + f32(e["timer"])
    out += i32(e["life"]) + boolean(e["prop"]) + boolean(e["point_forward"]) + i32(e["shots"])
    out += i32(10) + i32(e["shot"]) + i32(e["pulse"][0]) + i32(e["pulse"][1]) + i32(e["affinity"])
    return obj(r, "DogFightBuilder.EnemyContentReader", out + boolean(e["power_up"]))

def write_gun(r, g):
    return obj(r, "DogFightBuilder.BossGunContentReader",
               i32(g["burst"]) + i32(g["pause"]) + f32(*g["direction"]) + i32(g["life"]) + f32(*g["pos"]) +
               i32(g["power"]) + f32(g["radius"], g["reload"], g["timer"]) + i32(g["type"]) + i32(g["burst"]) +
               boolean(g["aim"]))

def write_emitter(r, em):
    pos, reload, direction = em
    return obj(r, "DogFightBuilder.BossEmitterContentReader", f32(*pos) + f32(reload) + f32(*direction))

def write_weak_point(r, w):
    return obj(r, "DogFightBuilder.BossWeakPointContentReader",
               i32(w["life"]) + f32(*w["pos"]) + f32(w["radius"]) + i32(w["type"]) + f32(w["damage_time"]))

def write_boss(r, b):
    out = string(b["mesh"]) + f32(b["emitter_reload"]) + list_obj(r, b["emitters"], write_emitter)
    out += f32(b["explosion_scale"]) + list_obj(r, b["guns"], write_gun) + boolean(b["mobile"])
    out += f32(b["moving_offset"], b["rotation_y"]) + f32(*b["position"]) + f32(*b["scale"])
    out += list_obj(r, b["weak_points"], write_weak_point) + boolean(b["centered"])
    return obj(r, "DogFightBuilder.BossContentReader", out)

def write_sound_event(r, s):
    cue, trigger, prompt = s
    return obj(r, "DogFightBuilder.SoundEventContentReader", string(cue) + f32(trigger) + boolean(False) + string(prompt))

def write_level(name):
    d, w = LEVEL_DATA[name], LEVEL_DATA[name]["water"]
    def root(r):
        out = string(name) + string("terrain") + string(name + "/terrainTexture") + string("Shaders/Terrain")
        out += f32(d["width"], d["length"], d["water_height"]) + f32(*d["light_color"]) + f32(*d["light_pos"])
        out += f32(*d["ambient"]) + f32(d["shininess"], d["specular"], w["bump_height"]) + f32(*w["bump_speed"])
        out += f32(*w["texture_scale"]) + f32(w["fresnel_bias"], w["fresnel_power"], w["hdr"]) + f32(*w["deep"])
        out += f32(*w["shallow"]) + f32(*w["reflection"])
        out += f32(w["reflection_amount"], w["water_amount"], w["wave_amplitude"], w["wave_frequency"])
        out += boolean(d["water_active"]) + string(d["enemies_name"])
        out += list_obj(r, d["sound_events"], write_sound_event) + list_obj(r, d["enemies"], write_enemy)
        return obj(r, "DogFightBuilder.LevelContentReader", out + write_boss(r, d["boss"]))
    return root

# ---------------------------------------------------------------- checks the game's rules rely on
def check(name):
    d = LEVEL_DATA[name]
    w, h = TERRAIN_SIZE[name]
    assert (d["width"], d["length"]) == ((w - 1) * SCALE, (h - 1) * SCALE)
    for e in d["enemies"]:
        assert 0 <= e["shot"] <= 3 and 10 <= e["life"] <= 40 and "Enemies/" + e["model"] in MODELS
        assert not e["power_up"] or 0 <= e["affinity"] <= 4
        if e["kind"] == "ground":   # linear tangents: the path stays within its keys' values
            xs = [e["pos"][0] + v for _, v in e["path_x"]]
            zs = [e["pos"][2] + v for _, v in e["path_z"]]
            assert SCALE < min(xs) and max(xs) < d["width"] - SCALE, e
            assert SCALE < min(zs) and max(zs) < d["length"] - SCALE, e
    assert "Enemies/" + d["boss"]["mesh"] in MODELS

# ---------------------------------------------------------------- build
if __name__ == "__main__":
    for font, (glyph, spacing) in FONTS.items():
        write(font, lambda r, g=glyph, s=spacing: obj(r, "SpriteFont", i32(g) + i32(s)))
    write("levelList", lambda r: list_obj(r, LEVELS, lambda r, s: obj(r, "String", string(s))))
    for tex, (w, h) in TEXTURES.items():
        write("Textures/" + tex, lambda r, w=w, h=h: obj(r, "Texture2D", i32(w) + i32(h)))
    for fx in EFFECTS:
        write(fx, lambda r: obj(r, "Effect"))
    for path, meshes in MODELS.items():
        write(path, lambda r, m=meshes: model(r, m))
    for level in LEVELS:
        check(level)
        write(level + "/" + level, write_level(level))
        write(level + "/terrain", terrain_model(level))
    print("wrote %d files under %s" % (len(WRITTEN), os.path.normpath(OUT)))
