using System;

internal partial class Module1 {
    /// <summary>
    /// Reads the whole file into a NUL-ended block and parses it. Null when the file cannot be read.
    /// </summary>
    internal static unsafe NSVGimage* nsvgParseFromFile(sbyte* filename, sbyte* units, float dpi) {
        sbyte* mode = stackalloc sbyte[] { 114, 98, 0 };
        _iobuf* fp = fopen(filename, mode);
        if (fp == null) {
            return null;
        }
        fseek(fp, 0, 2);
        int size = ftell(fp);
        fseek(fp, 0, 0);
        sbyte* data = size >= 0 ? (sbyte*)malloc((uint)size + 1u) : null;
        if (data == null || fread((void*)data, 1u, (uint)size, fp) != (uint)size) {
            fclose(fp);
            free((void*)data);
            return null;
        }
        *(data + size) = 0;
        fclose(fp);
        NSVGimage* image = nsvgParse(data, units, dpi);
        free((void*)data);
        return image;
    }

    /// <summary>
    /// Parses the NUL-ended text in place and returns the image, scaled to its viewBox and into
    /// units ("px", "mm", ...) at dpi.
    /// </summary>
    internal static unsafe NSVGimage* nsvgParse(sbyte* input, sbyte* units, float dpi) {
        NSVGparser* p = (NSVGparser*)zeroedBlock(40004u);
        *(int*)((byte*)p + 39956) = (int)zeroedBlock(12u);
        // attr[0]: identity transform, black fill and stroke, opacities 1, stroke width 1, miter
        // limit 4, font size 16, fill on, visible.
        xformIdentity((float*)((byte*)p + 64));
        *(float*)((byte*)p + 96) = 1.0f;
        *(float*)((byte*)p + 100) = 1.0f;
        *(float*)((byte*)p + 104) = 1.0f;
        *(float*)((byte*)p + 236) = 1.0f;
        *(float*)((byte*)p + 284) = 4.0f;
        *(float*)((byte*)p + 292) = 16.0f;
        *(float*)((byte*)p + 300) = 1.0f;
        *((byte*)p + 308) = 1;
        *((byte*)p + 310) = 1;
        *(float*)((byte*)p + 39996) = dpi;
        // Centred and kept whole (xMidYMid meet) unless preserveAspectRatio says otherwise.
        *(int*)((byte*)p + 39984) = 1;
        *(int*)((byte*)p + 39988) = 1;
        *(int*)((byte*)p + 39992) = 1;

        parseXML(input, p);
        scaleToViewbox(p, units);

        NSVGimage* image = (NSVGimage*)*(int*)((byte*)p + 39956);
        *(int*)((byte*)p + 39956) = 0;
        deleteParser(p);
        return image;
    }

    internal static unsafe void* zeroedBlock(uint size) {
        byte* block = (byte*)malloc(size);
        for (uint i = 0u; i < size; ++i) {
            *(block + i) = 0;
        }
        return block;
    }

    internal static unsafe int isSpace(sbyte c) {
        return c == 32 || (c >= 9 && c <= 13) ? 1 : 0;
    }

    internal static unsafe sbyte* skipSpaces(sbyte* s) {
        while (*s != 0 && isSpace(*s) != 0) {
            ++s;
        }
        return s;
    }

    internal static unsafe bool startsWith(sbyte* s, string prefix) {
        for (int i = 0; i < prefix.Length; ++i) {
            if (*(s + i) != (sbyte)prefix[i]) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Text between tags goes to parseContent, and each tag to parseElement. A comment is skipped
    /// whole, so a '&gt;' inside it does not end it.
    /// </summary>
    internal static unsafe void parseXML(sbyte* input, NSVGparser* p) {
        sbyte* s = input;
        sbyte* mark = s;
        bool inTag = false;
        while (*s != 0) {
            if (!inTag && *s == 60 && startsWith(s, "<!--")) {
                *s++ = 0;
                parseContent((void*)p, mark);
                while (*s != 0 && !startsWith(s, "-->")) {
                    ++s;
                }
                s = *s != 0 ? s + 3 : s;
                mark = s;
            }
            else if (!inTag && *s == 60) {
                *s++ = 0;
                parseContent((void*)p, mark);
                mark = s;
                inTag = true;
            }
            else if (inTag && *s == 62) {
                *s++ = 0;
                parseElement(p, mark);
                mark = s;
                inTag = false;
            }
            else {
                ++s;
            }
        }
    }

    /// <summary>
    /// One tag: "name a='1' b=\"2\"", "/name" or "name .../". Tags beginning with '?' or '!' are
    /// skipped. The attributes go on as NUL-ended name, value pairs, ending with a null name.
    /// </summary>
    internal static unsafe void parseElement(NSVGparser* p, sbyte* s) {
        sbyte** attr = stackalloc sbyte*[258];
        int count = 0;
        bool start = true, end = false;
        s = skipSpaces(s);
        if (*s == 47) {
            start = false;
            end = true;
            ++s;
        }
        else if (*s == 63 || *s == 33) {
            return;
        }
        sbyte* name = s;
        while (*s != 0 && isSpace(*s) == 0 && *s != 47) {
            ++s;
        }
        if (*s == 47) {
            end = true;
        }
        if (*s != 0) {
            *s++ = 0;
        }
        while (!end && *s != 0 && count < 256) {
            s = skipSpaces(s);
            if (*s == 0) {
                break;
            }
            if (*s == 47) {
                end = true;
                break;
            }
            sbyte* attrName = s;
            while (*s != 0 && isSpace(*s) == 0 && *s != 61) {
                ++s;
            }
            if (*s != 0) {
                *s++ = 0;
            }
            while (*s != 0 && *s != 34 && *s != 39) {
                ++s;
            }
            if (*s == 0) {
                break;
            }
            sbyte quote = *s++;
            sbyte* value = s;
            while (*s != 0 && *s != quote) {
                ++s;
            }
            if (*s != 0) {
                *s++ = 0;
            }
            *(attr + count++) = attrName;
            *(attr + count++) = value;
        }
        *(attr + count) = null;
        *(attr + count + 1) = null;
        if (start) {
            startElement(p, name, attr);
        }
        if (end) {
            endElement(p, name);
        }
    }

    internal static unsafe void pushAttr(NSVGparser* p) {
        int head = *(int*)((byte*)p + 39936);
        if (head < 127) {
            memmove((void*)((byte*)p + (head + 1) * 312), (void*)((byte*)p + head * 312), 312u);
            *(int*)((byte*)p + 39936) = head + 1;
        }
    }

    internal static unsafe void startElement(NSVGparser* p, sbyte* el, sbyte** attr) {
        string name = new string(el);
        if (*((byte*)p + 40001) != 0) {
            // Inside defs only gradients and their stops count.
            if (name == "linearGradient") {
                parseGradient(p, attr, 2);
            }
            else if (name == "radialGradient") {
                parseGradient(p, attr, 3);
            }
            else if (name == "stop") {
                parseGradientStop(p, attr);
            }
            return;
        }
        switch (name) {
            case "g":
                pushAttr(p);
                parseAttribs(p, attr);
                break;
            case "path":
                // A path inside a path is not drawn.
                if (*((byte*)p + 40000) != 0) {
                    return;
                }
                *((byte*)p + 40000) = 1;
                pushAttr(p);
                parsePath(p, attr);
                popAttr(p);
                break;
            case "rect":
            case "circle":
            case "ellipse":
            case "line":
            case "polyline":
            case "polygon":
                pushAttr(p);
                parseBasicShape(p, name, attr);
                popAttr(p);
                break;
            case "linearGradient":
                parseGradient(p, attr, 2);
                break;
            case "radialGradient":
                parseGradient(p, attr, 3);
                break;
            case "stop":
                parseGradientStop(p, attr);
                break;
            case "defs":
                *((byte*)p + 40001) = 1;
                break;
            case "svg":
                parseSVG(p, attr);
                break;
        }
    }

    internal static unsafe void endElement(NSVGparser* p, sbyte* el) {
        switch (new string(el)) {
            case "g":
                popAttr(p);
                break;
            case "path":
                *((byte*)p + 40000) = 0;
                break;
            case "defs":
                *((byte*)p + 40001) = 0;
                break;
        }
    }

    internal static unsafe void parseAttribs(NSVGparser* p, sbyte** attr) {
        for (int i = 0; *(attr + i) != null; i += 2) {
            parseAttr(p, *(attr + i), *(attr + i + 1));
        }
    }

    /// <summary>
    /// Sets the current attributes from one presentation attribute. Returns 0 for a name it does
    /// not know, so the element's own parser can take it.
    /// </summary>
    internal static unsafe int parseAttr(NSVGparser* p, sbyte* name, sbyte* value) {
        byte* attr = (byte*)currentAttr(p);
        switch (new string(name)) {
            case "style":
                parseStyle(p, value);
                break;
            case "display":
                if (new string(value) == "none") {
                    // visible
                    *(attr + 310) = 0;
                }
                break;
            case "fill":
                parsePaint(p, value, attr + 308, (uint*)(attr + 88), (sbyte*)(attr + 108));
                break;
            case "stroke":
                parsePaint(p, value, attr + 309, (uint*)(attr + 92), (sbyte*)(attr + 172));
                break;
            case "stroke-width":
                *(float*)(attr + 236) = parseCoordinate(p, value, 0.0f, actualLength(p));
                break;
            case "font-size":
                *(float*)(attr + 292) = parseCoordinate(p, value, 0.0f, actualLength(p));
                break;
            case "transform": {
                float* xform = stackalloc float[6];
                parseTransform(xform, value);
                xformPremultiply((float*)(attr + 64), xform);
                break;
            }
            case "stop-color":
                *(uint*)(attr + 296) = parseColor(value);
                break;
            case "offset":
                *(float*)(attr + 304) = parseCoordinate(p, value, 0.0f, 1.0f);
                break;
            case "id":
                copyId((sbyte*)attr, value);
                break;
            default:
                return 0;
        }
        return 1;
    }

    /// <summary>
    /// "none" turns the paint off (0), "url(#id)" makes it that gradient (2), and anything else is
    /// a colour (1).
    /// </summary>
    internal static unsafe void parsePaint(NSVGparser* p, sbyte* value, byte* has, uint* color, sbyte* gradient) {
        if (new string(value) == "none") {
            *has = 0;
        }
        else if (startsWith(value, "url(")) {
            *has = 2;
            parseUrl(gradient, value);
        }
        else {
            *has = 1;
            *color = parseColor(value);
        }
    }

    internal static unsafe void copyId(sbyte* id, sbyte* value) {
        strncpy(id, value, 63u);
        *(id + 63) = 0;
    }

    /// <summary>
    /// "name: value; name: value", each pair trimmed and handed to parseAttr.
    /// </summary>
    internal static unsafe void parseStyle(NSVGparser* p, sbyte* str) {
        sbyte* name = stackalloc sbyte[512];
        sbyte* value = stackalloc sbyte[512];
        while (*str != 0) {
            sbyte* start = skipSpaces(str);
            sbyte* end = start;
            while (*end != 0 && *end != 59) {
                ++end;
            }
            str = *end != 0 ? end + 1 : end;
            sbyte* colon = start;
            while (colon < end && *colon != 58) {
                ++colon;
            }
            if (colon == end) {
                continue;
            }
            copyTrimmed(name, start, colon);
            copyTrimmed(value, colon + 1, end);
            parseAttr(p, name, value);
        }
    }

    /// <summary>
    /// Copies [start, end) without its leading and trailing spaces, at most 511 characters.
    /// </summary>
    internal static unsafe void copyTrimmed(sbyte* to, sbyte* start, sbyte* end) {
        while (start < end && isSpace(*start) != 0) {
            ++start;
        }
        while (end > start && isSpace(*(end - 1)) != 0) {
            --end;
        }
        int length = Math.Min((int)(end - start), 511);
        memmove((void*)to, (void*)start, (uint)length);
        *(to + length) = 0;
    }

    /// <summary>
    /// t becomes "apply s, then t".
    /// </summary>
    internal static unsafe void xformPremultiply(float* t, float* s) {
        float* s2 = stackalloc float[6];
        memmove((void*)s2, (void*)s, 24u);
        xformMultiply(s2, t);
        memmove((void*)t, (void*)s2, 24u);
    }

    /// <summary>
    /// Reads the numbers between the parentheses after str into args, at most maxCount. Returns the
    /// length up to the ')', or 1 when there are none.
    /// </summary>
    internal static unsafe int parseTransformArgs(sbyte* str, float* args, int maxCount, int* count) {
        sbyte* number = stackalloc sbyte[64];
        *count = 0;
        sbyte* ptr = str;
        while (*ptr != 0 && *ptr != 40) {
            ++ptr;
        }
        sbyte* end = ptr;
        while (*end != 0 && *end != 41) {
            ++end;
        }
        if (*ptr == 0 || *end == 0) {
            return 1;
        }
        while (ptr < end) {
            if ((*ptr == 45 || *ptr == 43 || *ptr == 46 || isDigit(*ptr) != 0) && *count < maxCount) {
                ptr = parseNumber(ptr, number, 64);
                *(args + (*count)++) = (float)numberValue(number);
            }
            else {
                ++ptr;
            }
        }
        return (int)(end - str);
    }

    /// <summary>
    /// matrix, translate, scale, rotate (about an optional centre), skewX and skewY, several in one
    /// value, the first applied last.
    /// </summary>
    internal static unsafe void parseTransform(float* xform, sbyte* str) {
        float* t = stackalloc float[6];
        float* m = stackalloc float[6];
        float* args = stackalloc float[6];
        int count;
        xformIdentity(xform);
        while (*str != 0) {
            int length;
            if (startsWith(str, "matrix")) {
                length = parseTransformArgs(str, args, 6, &count);
                if (count != 6) {
                    str += length;
                    continue;
                }
                memmove((void*)t, (void*)args, 24u);
            }
            else if (startsWith(str, "translate")) {
                length = parseTransformArgs(str, args, 2, &count);
                xformSetTranslation(t, *args, count > 1 ? *(args + 1) : 0.0f);
            }
            else if (startsWith(str, "scale")) {
                length = parseTransformArgs(str, args, 2, &count);
                xformSetScale(t, *args, count > 1 ? *(args + 1) : *args);
            }
            else if (startsWith(str, "rotate")) {
                length = parseTransformArgs(str, args, 3, &count);
                xformIdentity(m);
                if (count > 1) {
                    xformSetTranslation(t, - *(args + 1), - *(args + 2));
                    xformMultiply(m, t);
                }
                xformSetRotation(t, *args / 180.0f * 3.14159265f);
                xformMultiply(m, t);
                if (count > 1) {
                    xformSetTranslation(t, *(args + 1), *(args + 2));
                    xformMultiply(m, t);
                }
                memmove((void*)t, (void*)m, 24u);
            }
            else if (startsWith(str, "skewX")) {
                length = parseTransformArgs(str, args, 1, &count);
                xformSetSkewX(t, *args / 180.0f * 3.14159265f);
            }
            else if (startsWith(str, "skewY")) {
                length = parseTransformArgs(str, args, 1, &count);
                xformSetSkewY(t, *args / 180.0f * 3.14159265f);
            }
            else {
                ++str;
                continue;
            }
            str += length;
            xformPremultiply(xform, t);
        }
    }

    /// <summary>
    /// The next path item into it: a number, or a one-letter command. Spaces and commas between
    /// them are skipped.
    /// </summary>
    internal static unsafe sbyte* getNextPathItem(sbyte* s, sbyte* it) {
        *it = 0;
        while (*s != 0 && (isSpace(*s) != 0 || *s == 44)) {
            ++s;
        }
        if (*s == 0) {
            return s;
        }
        if (*s == 45 || *s == 43 || *s == 46 || isDigit(*s) != 0) {
            return parseNumber(s, it, 64);
        }
        *it = *s;
        *(it + 1) = 0;
        return s + 1;
    }

    /// <summary>
    /// The d attribute: each subpath becomes a path, and the element with its paths a shape.
    /// </summary>
    internal static unsafe void parsePath(NSVGparser* p, sbyte** attr) {
        sbyte* s = null;
        sbyte* item = stackalloc sbyte[64];
        float* args = stackalloc float[10];
        int count = 0, needed = 0, closed = 0;
        sbyte cmd = 0;
        float cpx = 0.0f, cpy = 0.0f, cpx2 = 0.0f, cpy2 = 0.0f;
        for (int i = 0; *(attr + i) != null; i += 2) {
            if (new string(*(attr + i)) == "d") {
                s = *(attr + i + 1);
            }
            else {
                parseAttr(p, *(attr + i), *(attr + i + 1));
            }
        }
        if (s == null) {
            return;
        }
        resetPath(p);
        while (*s != 0) {
            s = getNextPathItem(s, item);
            if (*item == 0) {
                break;
            }
            if (*item == 45 || *item == 43 || *item == 46 || isDigit(*item) != 0) {
                if (count < 10) {
                    *(args + count++) = (float)numberValue(item);
                }
                if (count < needed) {
                    continue;
                }
                int rel = cmd >= 97 ? 1 : 0;
                switch (cmd) {
                    case 77: case 109:
                        pathMoveTo(p, &cpx, &cpy, args, rel);
                        // Pairs after a move are lines.
                        cmd = (sbyte)(rel != 0 ? 108 : 76);
                        needed = 2;
                        break;
                    case 76: case 108:
                        pathLineTo(p, &cpx, &cpy, args, rel);
                        break;
                    case 72: case 104:
                        pathHLineTo(p, &cpx, &cpy, args, rel);
                        break;
                    case 86: case 118:
                        pathVLineTo(p, &cpx, &cpy, args, rel);
                        break;
                    case 67: case 99:
                        pathCubicBezTo(p, &cpx, &cpy, &cpx2, &cpy2, args, rel);
                        break;
                    case 83: case 115:
                        pathCubicBezShortTo(p, &cpx, &cpy, &cpx2, &cpy2, args, rel);
                        break;
                    case 81: case 113:
                        pathQuadBezTo(p, &cpx, &cpy, &cpx2, &cpy2, args, rel);
                        break;
                    case 84: case 116:
                        pathQuadBezShortTo(p, &cpx, &cpy, &cpx2, &cpy2, args, rel);
                        break;
                    case 65: case 97:
                        pathArcTo(p, &cpx, &cpy, args, rel);
                        break;
                }
                // Only the curve commands keep a control point for the smooth ones after them.
                if (cmd != 67 && cmd != 99 && cmd != 83 && cmd != 115 && cmd != 81 && cmd != 113 && cmd != 84 && cmd != 116) {
                    cpx2 = cpx;
                    cpy2 = cpy;
                }
                count = 0;
            }
            else {
                cmd = *item;
                needed = argsPerCommand(cmd);
                count = 0;
                if (cmd == 77 || cmd == 109) {
                    if (*(int*)((byte*)p + 39944) > 0) {
                        addPath(p, closed);
                    }
                    resetPath(p);
                    closed = 0;
                }
                else if (cmd == 90 || cmd == 122) {
                    if (*(int*)((byte*)p + 39944) > 0) {
                        // The current point goes back to the subpath's start.
                        cpx = *(float*)*(int*)((byte*)p + 39940);
                        cpy = *((float*)*(int*)((byte*)p + 39940) + 1);
                        cpx2 = cpx;
                        cpy2 = cpy;
                        addPath(p, 1);
                    }
                    resetPath(p);
                    moveTo(p, cpx, cpy);
                    closed = 0;
                }
            }
        }
        if (*(int*)((byte*)p + 39944) > 0) {
            addPath(p, closed);
        }
        addShape(p);
    }

    /// <summary>
    /// An elliptical arc to (args 5, 6), from radii (0, 1), x-axis rotation (2) and the large-arc
    /// and sweep flags (3, 4): its centre is found from the end points, and it is cut into cubic
    /// pieces of at most 90°.
    /// </summary>
    internal static unsafe void pathArcTo(NSVGparser* p, float* cpx, float* cpy, float* args, int rel) {
        float* t = stackalloc float[6];
        float rx = Math.Abs(*args);
        float ry = Math.Abs(*(args + 1));
        float rotx = *(args + 2) / 180.0f * 3.14159265f;
        int largeArc = Math.Abs(*(args + 3)) > 1e-6f ? 1 : 0;
        int sweep = Math.Abs(*(args + 4)) > 1e-6f ? 1 : 0;
        float x1 = *cpx, y1 = *cpy;
        float x2 = *(args + 5), y2 = *(args + 6);
        if (rel != 0) {
            x2 += x1;
            y2 += y1;
        }
        float dx = x1 - x2, dy = y1 - y2;
        if (vmag(dx, dy) < 1e-6f || rx < 1e-6f || ry < 1e-6f) {
            lineTo(p, x2, y2);
            *cpx = x2;
            *cpy = y2;
            return;
        }
        float sinrx = sinf(rotx), cosrx = cosf(rotx);
        // The start point in the ellipse's axes, relative to the chord's middle.
        float x1p = cosrx * dx / 2.0f + sinrx * dy / 2.0f;
        float y1p = -sinrx * dx / 2.0f + cosrx * dy / 2.0f;
        float d = sqr(x1p) / sqr(rx) + sqr(y1p) / sqr(ry);
        // Radii too small to reach the end point grow until they do.
        if (d > 1.0f) {
            d = sqrtf(d);
            rx *= d;
            ry *= d;
        }
        float sa = sqr(rx) * sqr(ry) - sqr(rx) * sqr(y1p) - sqr(ry) * sqr(x1p);
        float sb = sqr(rx) * sqr(y1p) + sqr(ry) * sqr(x1p);
        float s = sb > 0.0f ? sqrtf(Math.Max(sa, 0.0f) / sb) : 0.0f;
        if (largeArc == sweep) {
            s = -s;
        }
        float cxp = s * rx * y1p / ry;
        float cyp = s * -ry * x1p / rx;
        float cx = (x1 + x2) / 2.0f + cosrx * cxp - sinrx * cyp;
        float cy = (y1 + y2) / 2.0f + sinrx * cxp + cosrx * cyp;
        float ux = (x1p - cxp) / rx, uy = (y1p - cyp) / ry;
        float vx = (-x1p - cxp) / rx, vy = (-y1p - cyp) / ry;
        float a1 = vecang(1.0f, 0.0f, ux, uy);
        float da = vecang(ux, uy, vx, vy);
        if (sweep == 0 && da > 0.0f) {
            da -= 2.0f * 3.14159265f;
        }
        else if (sweep == 1 && da < 0.0f) {
            da += 2.0f * 3.14159265f;
        }
        xformSetRotation(t, rotx);
        *(t + 4) = cx;
        *(t + 5) = cy;
        int pieces = (int)(Math.Abs(da) / (3.14159265f * 0.5f) + 0.999f);
        pieces = Math.Max(pieces, 1);
        // Each piece's controls lie along the tangents at its ends, kappa of the radius away.
        float half = da / pieces / 2.0f;
        float kappa = Math.Abs(4.0f / 3.0f * (1.0f - cosf(half)) / sinf(half));
        if (da < 0.0f) {
            kappa = -kappa;
        }
        float px = 0.0f, py = 0.0f, ptanx = 0.0f, ptany = 0.0f;
        for (int i = 0; i <= pieces; ++i) {
            float a = a1 + da * ((float)i / pieces);
            float x, y, tanx, tany;
            xformPoint(&x, &y, cosf(a) * rx, sinf(a) * ry, t);
            xformVec(&tanx, &tany, -sinf(a) * rx * kappa, cosf(a) * ry * kappa, t);
            if (i > 0) {
                addCubicBezier(p, px + ptanx, py + ptany, x - tanx, y - tany, x, y);
            }
            px = x;
            py = y;
            ptanx = tanx;
            ptany = tany;
        }
        *cpx = x2;
        *cpy = y2;
    }

    /// <summary>
    /// The bounds of one cubic segment (4 points), from its ends and the extremes between them.
    /// </summary>
    internal static unsafe void curveBounds(float* bounds, float* curve) {
        *bounds = Math.Min(*curve, *(curve + 6));
        *(bounds + 1) = Math.Min(*(curve + 1), *(curve + 7));
        *(bounds + 2) = Math.Max(*curve, *(curve + 6));
        *(bounds + 3) = Math.Max(*(curve + 1), *(curve + 7));
        if (ptInBounds(curve + 2, bounds) != 0 && ptInBounds(curve + 4, bounds) != 0) {
            return;
        }
        for (int i = 0; i < 2; ++i) {
            double v0 = *(curve + i), v1 = *(curve + 2 + i), v2 = *(curve + 4 + i), v3 = *(curve + 6 + i);
            // The roots of the derivative a·t² + b·t + c in (0, 1).
            double a = -3.0 * v0 + 9.0 * v1 - 9.0 * v2 + 3.0 * v3;
            double b = 6.0 * v0 - 12.0 * v1 + 6.0 * v2;
            double c = 3.0 * v1 - 3.0 * v0;
            double* roots = stackalloc double[2];
            int count = 0;
            if (Math.Abs(a) < 1e-12) {
                if (Math.Abs(b) > 1e-12) {
                    *(roots + count++) = -c / b;
                }
            }
            else if (b * b - 4.0 * c * a > 1e-12) {
                double root = Math.Sqrt(b * b - 4.0 * c * a);
                *(roots + count++) = (-b + root) / (2.0 * a);
                *(roots + count++) = (-b - root) / (2.0 * a);
            }
            for (int j = 0; j < count; ++j) {
                if (*(roots + j) > 1e-12 && *(roots + j) < 1.0 - 1e-12) {
                    float v = (float)evalBezier(*(roots + j), v0, v1, v2, v3);
                    *(bounds + i) = Math.Min(*(bounds + i), v);
                    *(bounds + 2 + i) = Math.Max(*(bounds + 2 + i), v);
                }
            }
        }
    }

    internal static unsafe void unionBounds(float* bounds, float* other) {
        *bounds = Math.Min(*bounds, *other);
        *(bounds + 1) = Math.Min(*(bounds + 1), *(other + 1));
        *(bounds + 2) = Math.Max(*(bounds + 2), *(other + 2));
        *(bounds + 3) = Math.Max(*(bounds + 3), *(other + 3));
    }

    /// <summary>
    /// Makes the parser's points a path of the current shape, transformed by the current
    /// transform. A closed one gets a line back to its start. Fewer than 4 points make none.
    /// </summary>
    internal static unsafe void addPath(NSVGparser* p, int closed) {
        float* bounds = stackalloc float[4];
        if (*(int*)((byte*)p + 39944) < 4) {
            return;
        }
        if (closed != 0) {
            lineTo(p, *(float*)*(int*)((byte*)p + 39940), *((float*)*(int*)((byte*)p + 39940) + 1));
        }
        int count = *(int*)((byte*)p + 39944);
        float* pts = (float*)*(int*)((byte*)p + 39940);
        float* xform = (float*)((byte*)currentAttr(p) + 64);
        byte* path = (byte*)zeroedBlock(32u);
        float* points = (float*)malloc((uint)(count * 8));
        *(int*)path = (int)points;
        *(int*)(path + 4) = count;
        *(path + 8) = (byte)closed;
        for (int i = 0; i < count; ++i) {
            xformPoint(points + i * 2, points + i * 2 + 1, *(pts + i * 2), *(pts + i * 2 + 1), xform);
        }
        for (int i = 0; i + 3 < count; i += 3) {
            curveBounds(bounds, points + i * 2);
            if (i == 0) {
                memmove((void*)(path + 12), (void*)bounds, 16u);
            }
            else {
                unionBounds((float*)(path + 12), bounds);
            }
        }
        // next
        *(int*)(path + 28) = *(int*)((byte*)p + 39952);
        *(int*)((byte*)p + 39952) = (int)path;
    }

    /// <summary>
    /// Makes the paths added since the last shape into a shape with the current attributes, at the
    /// end of the image's list.
    /// </summary>
    internal static unsafe void addShape(NSVGparser* p) {
        byte* attr = (byte*)currentAttr(p);
        NSVGpath* paths = (NSVGpath*)*(int*)((byte*)p + 39952);
        if (paths == null) {
            return;
        }
        byte* shape = (byte*)zeroedBlock(160u);
        memmove((void*)shape, (void*)attr, 64u);
        // opacity, stroke width, miter limit
        *(float*)(shape + 80) = *(float*)(attr + 96);
        *(float*)(shape + 84) = *(float*)(attr + 236) * averageScale((float*)(attr + 64));
        *(float*)(shape + 128) = *(float*)(attr + 284);
        *(int*)(shape + 152) = (int)paths;
        *(int*)((byte*)p + 39952) = 0;
        memmove((void*)(shape + 136), (void*)((byte*)paths + 12), 16u);
        for (byte* path = (byte*)paths; path != null; path = (byte*)*(int*)(path + 28)) {
            unionBounds((float*)(shape + 136), (float*)(path + 12));
        }
        makePaint(p, (NSVGshape*)shape, shape + 64, *(attr + 308), *(uint*)(attr + 88), *(float*)(attr + 100), (sbyte*)(attr + 108));
        makePaint(p, (NSVGshape*)shape, shape + 72, *(attr + 309), *(uint*)(attr + 92), *(float*)(attr + 104), (sbyte*)(attr + 172));
        // flags: visible
        *(shape + 133) = (byte)(*(attr + 310) != 0 ? 1 : 0);
        byte* tail = (byte*)*(int*)((byte*)p + 39964);
        if (tail == null) {
            *(int*)((byte*)*(int*)((byte*)p + 39956) + 8) = (int)shape;
        }
        else {
            *(int*)(tail + 156) = (int)shape;
        }
        *(int*)((byte*)p + 39964) = (int)shape;
    }

    /// <summary>
    /// A paint from the attributes: none, the colour with its opacity as alpha, or the gradient
    /// named, which is none when it is not found.
    /// </summary>
    internal static unsafe void makePaint(NSVGparser* p, NSVGshape* shape, byte* paint, byte has, uint color, float opacity, sbyte* gradientId) {
        *paint = 0;
        if (has == 1) {
            *paint = 1;
            *(uint*)(paint + 4) = color | (uint)(opacity * 255.0f) << 24;
        }
        else if (has == 2) {
            sbyte type;
            void* gradient = createGradient(p, gradientId, shape, &type);
            if (gradient != null) {
                *paint = (byte)type;
                *(int*)(paint + 4) = (int)gradient;
            }
        }
    }

    /// <summary>
    /// The shape's bounds in its own space, before the current transform.
    /// </summary>
    internal static unsafe void localBounds(float* bounds, NSVGshape* shape, float* xform) {
        float* inverse = stackalloc float[6];
        float* point = stackalloc float[4];
        xformInverse(inverse, xform);
        bool first = true;
        for (byte* path = (byte*)*(int*)((byte*)shape + 152); path != null; path = (byte*)*(int*)(path + 28)) {
            float* pts = (float*)*(int*)path;
            for (int i = 0; i < *(int*)(path + 4); ++i) {
                xformPoint(point, point + 1, *(pts + i * 2), *(pts + i * 2 + 1), inverse);
                *(point + 2) = *point;
                *(point + 3) = *(point + 1);
                if (first) {
                    memmove((void*)bounds, (void*)point, 16u);
                    first = false;
                }
                else {
                    unionBounds(bounds, point);
                }
            }
        }
    }

    /// <summary>
    /// The gradient (xform, spread, fx, fy, nstops, stops) that the gradient data with this id
    /// gives the shape. Its stops may come from the data that xlink:href names.
    /// </summary>
    internal static unsafe void* createGradient(NSVGparser* p, sbyte* id, NSVGshape* shape, sbyte* type) {
        float* bounds = stackalloc float[4];
        byte* data = (byte*)findGradientData(p, id);
        if (data == null) {
            return null;
        }
        byte* stopsFrom = data;
        for (int depth = 0; stopsFrom != null && *(int*)(stopsFrom + 204) == 0 && depth < 32; ++depth) {
            byte* next = (byte*)findGradientData(p, (sbyte*)(stopsFrom + 64));
            stopsFrom = next != stopsFrom ? next : null;
        }
        if (stopsFrom == null || *(int*)(stopsFrom + 204) == 0) {
            return null;
        }
        int count = *(int*)(stopsFrom + 200);
        byte* grad = (byte*)zeroedBlock((uint)(40 + count * 8));
        float* xform = (float*)((byte*)currentAttr(p) + 64);
        float ox, oy, sw, sh;
        // units: object bounding box (1) or user space (0)
        if (*(data + 173) == 1) {
            localBounds(bounds, shape, xform);
            ox = *bounds;
            oy = *(bounds + 1);
            sw = *(bounds + 2) - *bounds;
            sh = *(bounds + 3) - *(bounds + 1);
        }
        else {
            ox = actualOrigX(p);
            oy = actualOrigY(p);
            sw = actualWidth(p);
            sh = actualHeight(p);
        }
        float sl = sqrtf(sw * sw + sh * sh) / sqrtf(2.0f);
        if (*(data + 128) == 2) {
            float x1 = convertToPixels(p, *(NSVGcoordinate*)(data + 132), ox, sw);
            float y1 = convertToPixels(p, *(NSVGcoordinate*)(data + 140), oy, sh);
            float x2 = convertToPixels(p, *(NSVGcoordinate*)(data + 148), ox, sw);
            float y2 = convertToPixels(p, *(NSVGcoordinate*)(data + 156), oy, sh);
            float* line = stackalloc float[6] { y2 - y1, -(x2 - x1), x2 - x1, y2 - y1, x1, y1 };
            memmove((void*)grad, (void*)line, 24u);
        }
        else {
            float cx = convertToPixels(p, *(NSVGcoordinate*)(data + 132), ox, sw);
            float cy = convertToPixels(p, *(NSVGcoordinate*)(data + 140), oy, sh);
            float r = convertToPixels(p, *(NSVGcoordinate*)(data + 148), 0.0f, sl);
            float fx = convertToPixels(p, *(NSVGcoordinate*)(data + 156), ox, sw);
            float fy = convertToPixels(p, *(NSVGcoordinate*)(data + 164), oy, sh);
            float* circle = stackalloc float[6] { r, 0.0f, 0.0f, r, cx, cy };
            memmove((void*)grad, (void*)circle, 24u);
            *(float*)(grad + 28) = fx / r;
            *(float*)(grad + 32) = fy / r;
        }
        xformMultiply((float*)grad, (float*)(data + 176));
        xformMultiply((float*)grad, xform);
        *(grad + 24) = *(data + 172);
        *(int*)(grad + 36) = count;
        memmove((void*)(grad + 40), (void*)*(int*)(stopsFrom + 204), (uint)(count * 8));
        *type = (sbyte)*(data + 128);
        return grad;
    }

    internal static NSVGcoordinate makeCoordinate(float value, int units) {
        NSVGcoordinate coord;
        unsafe {
            *(float*)&coord = value;
            *(int*)((byte*)&coord + 4) = units;
        }
        return coord;
    }

    /// <summary>
    /// New gradient data at the head of the parser's list, from a linearGradient (2) or a
    /// radialGradient (3). Its coordinates default to the bounding box's percentages.
    /// </summary>
    internal static unsafe void parseGradient(NSVGparser* p, sbyte** attr, sbyte type) {
        byte* grad = (byte*)zeroedBlock(212u);
        *(grad + 128) = (byte)type;
        *(grad + 173) = 1;
        xformIdentity((float*)(grad + 176));
        bool hasFx = false, hasFy = false;
        if (type == 2) {
            *(NSVGcoordinate*)(grad + 148) = makeCoordinate(100.0f, 7);
        }
        else {
            *(NSVGcoordinate*)(grad + 132) = makeCoordinate(50.0f, 7);
            *(NSVGcoordinate*)(grad + 140) = makeCoordinate(50.0f, 7);
            *(NSVGcoordinate*)(grad + 148) = makeCoordinate(50.0f, 7);
        }
        for (int i = 0; *(attr + i) != null; i += 2) {
            sbyte* value = *(attr + i + 1);
            string name = new string(*(attr + i));
            // The offset of each coordinate: x1, y1, x2, y2 or cx, cy, r, fx, fy.
            int offset = Array.IndexOf(type == 2 ? new[] { "x1", "y1", "x2", "y2" } : new[] { "cx", "cy", "r", "fx", "fy" }, name);
            if (offset >= 0) {
                *(NSVGcoordinate*)(grad + 132 + offset * 8) = parseCoordinateRaw(value);
                hasFx |= name == "fx";
                hasFy |= name == "fy";
            }
            else if (name == "id") {
                copyId((sbyte*)grad, value);
            }
            else if (name == "gradientUnits") {
                *(grad + 173) = (byte)(new string(value) == "objectBoundingBox" ? 1 : 0);
            }
            else if (name == "gradientTransform") {
                parseTransform((float*)(grad + 176), value);
            }
            else if (name == "spreadMethod") {
                string spread = new string(value);
                *(grad + 172) = (byte)(spread == "reflect" ? 1 : spread == "repeat" ? 2 : 0);
            }
            else if (name == "xlink:href" || name == "href") {
                copyId((sbyte*)(grad + 64), *value == 35 ? value + 1 : value);
            }
        }
        // The focus is the centre unless it is given.
        if (type == 3 && !hasFx) {
            *(NSVGcoordinate*)(grad + 156) = *(NSVGcoordinate*)(grad + 132);
        }
        if (type == 3 && !hasFy) {
            *(NSVGcoordinate*)(grad + 164) = *(NSVGcoordinate*)(grad + 140);
        }
        *(int*)(grad + 208) = *(int*)((byte*)p + 39960);
        *(int*)((byte*)p + 39960) = (int)grad;
    }

    /// <summary>
    /// A stop of the newest gradient, kept in order of offset.
    /// </summary>
    internal static unsafe void parseGradientStop(NSVGparser* p, sbyte** attr) {
        byte* current = (byte*)currentAttr(p);
        *(float*)(current + 304) = 0.0f;
        *(uint*)(current + 296) = 0u;
        *(float*)(current + 300) = 1.0f;
        parseAttribs(p, attr);
        byte* grad = (byte*)*(int*)((byte*)p + 39960);
        if (grad == null) {
            return;
        }
        int count = *(int*)(grad + 200) + 1;
        byte* stops = (byte*)realloc((void*)*(int*)(grad + 204), (uint)(count * 8));
        *(int*)(grad + 204) = (int)stops;
        *(int*)(grad + 200) = count;
        float offset = *(float*)(current + 304);
        int index = count - 1;
        while (index > 0 && offset < *(float*)(stops + (index - 1) * 8 + 4)) {
            --index;
        }
        memmove((void*)(stops + (index + 1) * 8), (void*)(stops + index * 8), (uint)((count - 1 - index) * 8));
        *(uint*)(stops + index * 8) = *(uint*)(current + 296) | (uint)(*(float*)(current + 300) * 255.0f) << 24;
        *(float*)(stops + index * 8 + 4) = offset;
    }

    /// <summary>
    /// The number after an attribute's name, as a coordinate along the view's width (x), height
    /// (y) or diagonal.
    /// </summary>
    internal static unsafe float shapeCoordinate(NSVGparser* p, sbyte* value, char axis, bool origin) {
        float length = axis == 'x' ? actualWidth(p) : axis == 'y' ? actualHeight(p) : actualLength(p);
        float orig = !origin ? 0.0f : axis == 'x' ? actualOrigX(p) : actualOrigY(p);
        return parseCoordinate(p, value, orig, length);
    }

    /// <summary>
    /// rect, circle, ellipse, line, polyline and polygon: their outline as one path of a shape.
    /// </summary>
    internal static unsafe void parseBasicShape(NSVGparser* p, string element, sbyte** attr) {
        float x = 0.0f, y = 0.0f, w = 0.0f, h = 0.0f, rx = -1.0f, ry = -1.0f, r = 0.0f;
        float x2 = 0.0f, y2 = 0.0f;
        sbyte* points = null;
        for (int i = 0; *(attr + i) != null; i += 2) {
            sbyte* value = *(attr + i + 1);
            if (parseAttr(p, *(attr + i), value) != 0) {
                continue;
            }
            switch (new string(*(attr + i))) {
                case "x": case "cx": case "x1": x = shapeCoordinate(p, value, 'x', true); break;
                case "y": case "cy": case "y1": y = shapeCoordinate(p, value, 'y', true); break;
                case "x2": x2 = shapeCoordinate(p, value, 'x', true); break;
                case "y2": y2 = shapeCoordinate(p, value, 'y', true); break;
                case "width": w = shapeCoordinate(p, value, 'x', false); break;
                case "height": h = shapeCoordinate(p, value, 'y', false); break;
                case "rx": rx = Math.Abs(shapeCoordinate(p, value, 'x', false)); break;
                case "ry": ry = Math.Abs(shapeCoordinate(p, value, 'y', false)); break;
                case "r": r = Math.Abs(shapeCoordinate(p, value, 'l', false)); break;
                case "points": points = value; break;
            }
        }
        resetPath(p);
        int closed = 1;
        switch (element) {
            case "rect":
                if (w == 0.0f || h == 0.0f) {
                    return;
                }
                rx = rx < 0.0f ? Math.Max(ry, 0.0f) : rx;
                ry = ry < 0.0f ? rx : ry;
                addRectPath(p, x, y, w, h, Math.Min(rx, w / 2.0f), Math.Min(ry, h / 2.0f));
                break;
            case "circle":
                if (r <= 0.0f) {
                    return;
                }
                addEllipsePath(p, x, y, r, r);
                break;
            case "ellipse":
                if (rx <= 0.0f || ry <= 0.0f) {
                    return;
                }
                addEllipsePath(p, x, y, rx, ry);
                break;
            case "line":
                moveTo(p, x, y);
                lineTo(p, x2, y2);
                closed = 0;
                break;
            default:
                if (points == null) {
                    return;
                }
                addPolyPath(p, points);
                closed = element == "polygon" ? 1 : 0;
                break;
        }
        addPath(p, closed);
        addShape(p);
    }

    internal static unsafe void addRectPath(NSVGparser* p, float x, float y, float w, float h, float rx, float ry) {
        if (rx < 0.00001f || ry < 0.0001f) {
            moveTo(p, x, y);
            lineTo(p, x + w, y);
            lineTo(p, x + w, y + h);
            lineTo(p, x, y + h);
            return;
        }
        // Each rounded corner is a quarter ellipse; 0.5522847493 places its controls.
        float kx = rx * (1.0f - 0.5522847493f), ky = ry * (1.0f - 0.5522847493f);
        moveTo(p, x + rx, y);
        lineTo(p, x + w - rx, y);
        addCubicBezier(p, x + w - kx, y, x + w, y + ky, x + w, y + ry);
        lineTo(p, x + w, y + h - ry);
        addCubicBezier(p, x + w, y + h - ky, x + w - kx, y + h, x + w - rx, y + h);
        lineTo(p, x + rx, y + h);
        addCubicBezier(p, x + kx, y + h, x, y + h - ky, x, y + h - ry);
        lineTo(p, x, y + ry);
        addCubicBezier(p, x, y + ky, x + kx, y, x + rx, y);
    }

    internal static unsafe void addEllipsePath(NSVGparser* p, float cx, float cy, float rx, float ry) {
        float kx = rx * 0.5522847493f, ky = ry * 0.5522847493f;
        moveTo(p, cx + rx, cy);
        addCubicBezier(p, cx + rx, cy + ky, cx + kx, cy + ry, cx, cy + ry);
        addCubicBezier(p, cx - kx, cy + ry, cx - rx, cy + ky, cx - rx, cy);
        addCubicBezier(p, cx - rx, cy - ky, cx - kx, cy - ry, cx, cy - ry);
        addCubicBezier(p, cx + kx, cy - ry, cx + rx, cy - ky, cx + rx, cy);
    }

    /// <summary>
    /// "x,y x,y ...": a move to the first pair and lines to the others.
    /// </summary>
    internal static unsafe void addPolyPath(NSVGparser* p, sbyte* s) {
        sbyte* item = stackalloc sbyte[64];
        float* args = stackalloc float[2];
        int count = 0, pairs = 0;
        while (*s != 0) {
            s = getNextPathItem(s, item);
            *(args + count++) = (float)numberValue(item);
            if (count == 2) {
                if (pairs++ == 0) {
                    moveTo(p, *args, *(args + 1));
                }
                else {
                    lineTo(p, *args, *(args + 1));
                }
                count = 0;
            }
        }
    }

    /// <summary>
    /// The svg element: the image's width and height, the viewBox and preserveAspectRatio.
    /// </summary>
    internal static unsafe void parseSVG(NSVGparser* p, sbyte** attr) {
        sbyte* number = stackalloc sbyte[64];
        for (int i = 0; *(attr + i) != null; i += 2) {
            sbyte* value = *(attr + i + 1);
            if (parseAttr(p, *(attr + i), value) != 0) {
                continue;
            }
            switch (new string(*(attr + i))) {
                case "width":
                    *(float*)*(int*)((byte*)p + 39956) = parseCoordinate(p, value, 0.0f, 0.0f);
                    break;
                case "height":
                    *(float*)((byte*)*(int*)((byte*)p + 39956) + 4) = parseCoordinate(p, value, 0.0f, 0.0f);
                    break;
                case "viewBox":
                    // viewMinx, viewMiny, viewWidth, viewHeight
                    for (int j = 0; j < 4; ++j) {
                        value = getNextPathItem(value, number);
                        *(float*)((byte*)p + 39968 + j * 4) = (float)numberValue(number);
                    }
                    break;
                case "preserveAspectRatio":
                    string align = new string(value);
                    // alignType: none 0, meet 1, slice 2; alignX and alignY: min 0, mid 1, max 2
                    if (align.Contains("none")) {
                        *(int*)((byte*)p + 39992) = 0;
                    }
                    else {
                        *(int*)((byte*)p + 39984) = align.Contains("xMin") ? 0 : align.Contains("xMax") ? 2 : 1;
                        *(int*)((byte*)p + 39988) = align.Contains("YMin") ? 0 : align.Contains("YMax") ? 2 : 1;
                        *(int*)((byte*)p + 39992) = align.Contains("slice") ? 2 : 1;
                    }
                    break;
            }
        }
    }

    internal static float viewAlign(float content, float container, int type) {
        return type == 0 ? 0.0f : type == 2 ? container - content : (container - content) * 0.5f;
    }

    /// <summary>
    /// Maps the viewBox onto the image's size, as preserveAspectRatio says, and into units.
    /// Without a viewBox the image's size, or else the shapes' bounds, stands for it.
    /// </summary>
    internal static unsafe void scaleToViewbox(NSVGparser* p, sbyte* units) {
        byte* image = (byte*)*(int*)((byte*)p + 39956);
        float* view = (float*)((byte*)p + 39968);
        float* bounds = stackalloc float[4] { 0.0f, 0.0f, 0.0f, 0.0f };
        float* t = stackalloc float[6];
        byte* shape = (byte*)*(int*)(image + 8);
        if (shape != null) {
            memmove((void*)bounds, (void*)(shape + 136), 16u);
            for (; shape != null; shape = (byte*)*(int*)(shape + 156)) {
                unionBounds(bounds, (float*)(shape + 136));
            }
        }
        for (int axis = 0; axis < 2; ++axis) {
            float* size = (float*)image + axis;
            if (*(view + 2 + axis) == 0.0f) {
                if (*size > 0.0f) {
                    *(view + 2 + axis) = *size;
                }
                else {
                    *(view + axis) = *(bounds + axis);
                    *(view + 2 + axis) = *(bounds + 2 + axis) - *(bounds + axis);
                }
            }
            if (*size == 0.0f) {
                *size = *(view + 2 + axis);
            }
        }
        float tx = -*view, ty = -*(view + 1);
        float sx = *(view + 2) > 0.0f ? *(float*)image / *(view + 2) : 0.0f;
        float sy = *(view + 3) > 0.0f ? *(float*)(image + 4) / *(view + 3) : 0.0f;
        float us = 1.0f / convertToPixels(p, makeCoordinate(1.0f, parseUnits(units)), 0.0f, 1.0f);
        int alignType = *(int*)((byte*)p + 39992);
        if (alignType != 0) {
            sx = sy = alignType == 1 ? Math.Min(sx, sy) : Math.Max(sx, sy);
            tx += viewAlign(*(view + 2) * sx, *(float*)image, *(int*)((byte*)p + 39984)) / sx;
            ty += viewAlign(*(view + 3) * sy, *(float*)(image + 4), *(int*)((byte*)p + 39988)) / sy;
        }
        sx *= us;
        sy *= us;
        xformSetScale(t, sx, sy);
        *(t + 4) = tx * sx;
        *(t + 5) = ty * sy;
        for (shape = (byte*)*(int*)(image + 8); shape != null; shape = (byte*)*(int*)(shape + 156)) {
            scaleBounds((float*)(shape + 136), t);
            for (byte* path = (byte*)*(int*)(shape + 152); path != null; path = (byte*)*(int*)(path + 28)) {
                scaleBounds((float*)(path + 12), t);
                float* pts = (float*)*(int*)path;
                for (int i = 0; i < *(int*)(path + 4); ++i) {
                    xformPoint(pts + i * 2, pts + i * 2 + 1, *(pts + i * 2), *(pts + i * 2 + 1), t);
                }
            }
            for (int paint = 64; paint <= 72; paint += 8) {
                if (*(shape + paint) == 2 || *(shape + paint) == 3) {
                    xformMultiply((float*)*(int*)(shape + paint + 4), t);
                }
            }
            *(float*)(shape + 84) *= (sx + sy) * 0.5f;
        }
        *(float*)image *= us;
        *(float*)(image + 4) *= us;
    }

    internal static unsafe void scaleBounds(float* bounds, float* t) {
        xformPoint(bounds, bounds + 1, *bounds, *(bounds + 1), t);
        xformPoint(bounds + 2, bounds + 3, *(bounds + 2), *(bounds + 3), t);
    }
}
