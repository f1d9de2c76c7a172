/*
 * Holds two separate parts of RGame. InitCharInfo0 writes fixed atlas rectangles and spacing
 * metrics for a subset of the codes 32 to 122 into a FontInfo that the caller passes in, and
 * touches no RGame state. BlendColors works on RGame fields instead. It decays color_blend, moves
 * each C_ colour a fixed share toward its G_ counterpart, and makes new wall-flicker and poison
 * tints from fresh random numbers. It then sets the floor colour from bg_flash_blue. Each call to
 * BlendColors is one step, and nothing changes between calls.
 */
using UnityEngine;

namespace Ralvelia {
public partial class RGame
{
    /// <summary>
    /// Fills the glyph table for one typeface. Each entry gives an atlas rectangle (x, y, width,
    /// height), a draw offset (xoffset, yoffset) and the pen advance. Codes not set below keep the
    /// all-zero entry from the reset loop, so they take no atlas area and don't move the pen.
    /// </summary>
    public void InitCharInfo0 ( FontInfo font_info )
    {
        // The atlas is 600 by 600. Every rectangle below must fit inside it. For example, '!'
        // spans x 579 to 579+20 = 599.
        font_info.char_res_w  = 600;
        // The lowest rectangles end one row short of this value: 'r' and 'z' start at y 532 and
        // are 67 tall, so their last row is 598. No entry uses row 599 or column 599.
        font_info.char_res_h  = 600;
        // Line height and baseline for the typeface. Most full-height glyphs use yoffset 22 and
        // height 89, so they end at 22+89 = 111.
        font_info.char_height = 132;
        // A capital's last ink row is 22+89-1 = 110, which is the value set here. The glyphs that
        // hang below it are those whose yoffset plus height passes 111: 'Q' (125), ',' and ';'
        // (130), and the descenders (133).
        font_info.char_base   = 110;

        // reset everything
        for(int i = 0; i < FontInfo.NUM_TEXT_CHARS; ++i ) {
            // Only some codes get a block below. Codes under 32, the symbols '#', '$', '&', '*',
            // '@', backslash, '^', '_' and the backquote, and every code from 123 up are never
            // assigned. Without this loop they would keep the values the table held before the
            // call.
            font_info.char_infos[i].x        = 0;
            // char_infos must hold at least NUM_TEXT_CHARS entries for this loop, and at least 123
            // for the blocks below, whose highest index is 122. A shorter table makes the indexing
            // throw.
            font_info.char_infos[i].y        = 0;
            font_info.char_infos[i].width    = 0;
            font_info.char_infos[i].height   = 0;
            font_info.char_infos[i].xoffset  = 0;
            font_info.char_infos[i].yoffset  = 0;
            // The zeroed xadvance is what stops an unassigned code from moving the pen. A zero
            // width and height alone only leave it without ink.
            font_info.char_infos[i].xadvance = 0;
        }

        { int i = 32;
            // This 3 by 3 patch at x 30, y 104 overlaps no other rectangle in the table. 'Q' above
            // it ends at row 102, 'A' below it starts at row 111, and 'N' to its right starts at
            // column 64.
            font_info.char_infos[i].x        = 30;
            font_info.char_infos[i].y        = 104;
            font_info.char_infos[i].width    = 3;
            font_info.char_infos[i].height   = 3;
            // A negative xoffset draws the glyph left of the pen position. This lets it overhang
            // the previous glyph.
            font_info.char_infos[i].xoffset  = -1;
            // With yoffset 109 and height 3, the patch covers rows 109 to 111, around char_base
            // 110, rather than sitting at the top of the line.
            font_info.char_infos[i].yoffset  = 109;
            // An advance of 35 is close to those of 'f' (34) and 't' (35), the narrowest lowercase
            // letters after 'i', 'j' and 'l'.
            font_info.char_infos[i].xadvance = 35;
        }
        { int i = 33; // !
            // '!' closes the atlas's top row. The twelve rectangles at y 0 run left to right with
            // one empty column between neighbours. For example, 'j' covers x 0 to 28 and 'Q'
            // starts at 30, and 'X' covers 514 to 577 while '!' starts at 579. Widening or moving
            // one of them makes it overlap its neighbour unless the rest of the row shifts too.
            font_info.char_infos[i].x        = 579;
            font_info.char_infos[i].y        = 0;
            font_info.char_infos[i].width    = 20;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            // The advance of 27 is 3 px before the ink, 20 px of ink and 4 px after it. The
            // apostrophe keeps the same margins: 3+18+4 = 25.
            font_info.char_infos[i].xadvance = 27;
        }
        { int i = 34; // "
            // The bottom-left strip at y 539 packs the double quote (x 0 to 36), '.' (38 to 57)
            // and '-' (59 to 93), with one free column between each.
            font_info.char_infos[i].x        = 0;
            font_info.char_infos[i].y        = 539;
            font_info.char_infos[i].width    = 37;
            // A height of 31 from yoffset 22 keeps the marks on rows 22 to 52, the upper part of a
            // capital's rows 22 to 110. The apostrophe uses the same yoffset and height.
            font_info.char_infos[i].height   = 31;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            // The advance of 44 leaves 4 px after the ink: 3+37+4.
            font_info.char_infos[i].xadvance = 44;
        }
        { int i = 37; // %
            // The widest symbol. Its advance of 95 is the 88 px width plus a 3 px offset on each
            // side.
            font_info.char_infos[i].x        = 344;
            // '%' sits on the top row between 'W', which ends at column 342, and 'M', which starts
            // at 433.
            font_info.char_infos[i].y        = 0;
            font_info.char_infos[i].width    = 88;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            font_info.char_infos[i].xadvance = 95;
        }
        { int i = 39; // '
            font_info.char_infos[i].x        = 571;
            font_info.char_infos[i].y        = 496;
            font_info.char_infos[i].width    = 18;
            font_info.char_infos[i].height   = 31;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            font_info.char_infos[i].xadvance = 25;
        }
        { int i = 40; // (
            // The bracket glyphs are taller than 89 and start higher (yoffset 16 to 18), so they
            // reach above and below the letters.
            font_info.char_infos[i].x        = 111;
            font_info.char_infos[i].y        = 0;
            font_info.char_infos[i].width    = 25;
            // '(' covers rows 17 to 115 and ')' covers rows 16 to 116, so the closing bracket
            // extends one row further at each end.
            font_info.char_infos[i].height   = 99;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 17;
            font_info.char_infos[i].xadvance = 27;
        }
        { int i = 41; // )
            font_info.char_infos[i].x        = 85;
            font_info.char_infos[i].y        = 0;
            font_info.char_infos[i].width    = 25;
            font_info.char_infos[i].height   = 101;
            // The mirror of '('. It shifts left by 1 instead of right by 3 and keeps the same
            // advance of 27.
            font_info.char_infos[i].xoffset  = -1;
            font_info.char_infos[i].yoffset  = 16;
            // The ink runs from column -1 to 23 against an advance of 27, which leaves 3 px free
            // after it.
            font_info.char_infos[i].xadvance = 27;
        }
        { int i = 43; // +
            font_info.char_infos[i].x        = 442;
            font_info.char_infos[i].y        = 518;
            // '+' spans rows 37 to 91, '=' rows 49 to 79, and '<' and '>' rows 36 to 96, so all of
            // these stay inside the capital rows 22 to 110.
            font_info.char_infos[i].width    = 53;
            font_info.char_infos[i].height   = 55;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 37;
            font_info.char_infos[i].xadvance = 59;
        }
        { int i = 44; // ,
            // '.' and ',' sit at yoffset 90, near the baseline. The comma's 40 px height takes it
            // below: 90+40 = 130.
            font_info.char_infos[i].x        = 496;
            font_info.char_infos[i].y        = 515;
            font_info.char_infos[i].width    = 20;
            font_info.char_infos[i].height   = 40;
            font_info.char_infos[i].xoffset  = 1;
            font_info.char_infos[i].yoffset  = 90;
            // The advance of 23 is the 1 px offset, 20 px of ink and 2 px after. '.' uses the same
            // 1, 20 and 23.
            font_info.char_infos[i].xadvance = 23;
        }
        { int i = 45; // -
            font_info.char_infos[i].x        = 59;
            font_info.char_infos[i].y        = 539;
            font_info.char_infos[i].width    = 35;
            font_info.char_infos[i].height   = 16;
            font_info.char_infos[i].xoffset  = 1;
            font_info.char_infos[i].yoffset  = 70;
            // '-' covers rows 70 to 85, just below the middle of the capital rows, which is about
            // row 66.
            font_info.char_infos[i].xadvance = 37;
        }
        { int i = 46; // .
            font_info.char_infos[i].x        = 38;
            font_info.char_infos[i].y        = 539;
            font_info.char_infos[i].width    = 20;
            font_info.char_infos[i].height   = 21;
            font_info.char_infos[i].xoffset  = 1;
            font_info.char_infos[i].yoffset  = 90;
            // '.' ends on row 90+21-1 = 110, level with the capitals, while ',' runs on to row
            // 129.
            font_info.char_infos[i].xadvance = 23;
        }
        { int i = 47; // /
            font_info.char_infos[i].x        = 137;
            font_info.char_infos[i].y        = 0;
            font_info.char_infos[i].width    = 55;
            font_info.char_infos[i].height   = 98;
            font_info.char_infos[i].xoffset  = -1;
            font_info.char_infos[i].yoffset  = 17;
            // The ink spans columns -1 to 53 against an advance of 53, so the slash reaches 1 px
            // into the glyph before it and 1 px into the one after it.
            font_info.char_infos[i].xadvance = 53;
        }
        { int i = 48; // 0
            // Every digit has an advance of 59, so columns of numbers line up whatever their glyph
            // widths.
            font_info.char_infos[i].x        = 436;
            // Row y 180 of the atlas holds 'Z', 'B', 'C', '0', '2' and '3' at x 274, 328, 382,
            // 436, 490 and 544. Each is 53 wide, with one free column between them.
            font_info.char_infos[i].y        = 180;
            font_info.char_infos[i].width    = 53;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            font_info.char_infos[i].xadvance = 59;
        }
        { int i = 49; // 1
            font_info.char_infos[i].x        = 382;
            font_info.char_infos[i].y        = 360;
            font_info.char_infos[i].width    = 32;
            font_info.char_infos[i].height   = 89;
            // An xoffset of 11 with a width of 32 puts the narrow '1' on columns 11 to 42 of its
            // 59 px cell. That leaves 11 px before it and 16 px after it.
            font_info.char_infos[i].xoffset  = 11;
            font_info.char_infos[i].yoffset  = 22;
            font_info.char_infos[i].xadvance = 59;
        }
        { int i = 50; // 2
            font_info.char_infos[i].x        = 490;
            font_info.char_infos[i].y        = 180;
            font_info.char_infos[i].width    = 53;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            font_info.char_infos[i].xadvance = 59;
        }
        { int i = 51; // 3
            font_info.char_infos[i].x        = 544;
            font_info.char_infos[i].y        = 180;
            font_info.char_infos[i].width    = 53;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            font_info.char_infos[i].xadvance = 59;
        }
        { int i = 52; // 4
            // '4' is wider (60) than its advance (59). The xoffset of -1 keeps it centred in the
            // shared digit cell.
            font_info.char_infos[i].x        = 252;
            font_info.char_infos[i].y        = 90;
            font_info.char_infos[i].width    = 60;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = -1;
            font_info.char_infos[i].yoffset  = 22;
            font_info.char_infos[i].xadvance = 59;
        }
        { int i = 53; // 5
            font_info.char_infos[i].x        = 0;
            // '5', '6' and '9' share row y 291 at x 0, 54 and 108. Each is again 53 wide, with one
            // free column between them.
            font_info.char_infos[i].y        = 291;
            font_info.char_infos[i].width    = 53;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            font_info.char_infos[i].xadvance = 59;
        }
        { int i = 54; // 6
            font_info.char_infos[i].x        = 54;
            font_info.char_infos[i].y        = 291;
            font_info.char_infos[i].width    = 53;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            font_info.char_infos[i].xadvance = 59;
        }
        { int i = 55; // 7
            font_info.char_infos[i].x        = 433;
            font_info.char_infos[i].y        = 90;
            font_info.char_infos[i].width    = 55;
            font_info.char_infos[i].height   = 89;
            // '7' is drawn on columns 2 to 56, while most digits use columns 3 to 55.
            font_info.char_infos[i].xoffset  = 2;
            font_info.char_infos[i].yoffset  = 22;
            font_info.char_infos[i].xadvance = 59;
        }
        { int i = 56; // 8
            font_info.char_infos[i].x        = 220;
            font_info.char_infos[i].y        = 189;
            font_info.char_infos[i].width    = 53;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            font_info.char_infos[i].xadvance = 59;
        }
        { int i = 57; // 9
            font_info.char_infos[i].x        = 108;
            font_info.char_infos[i].y        = 291;
            font_info.char_infos[i].width    = 53;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            font_info.char_infos[i].xadvance = 59;
        }
        { int i = 58; // :
            // ':' and ';' start at yoffset 44, the same top as the lowercase body, so their dots
            // line up with x-height letters.
            font_info.char_infos[i].x        = 311;
            font_info.char_infos[i].y        = 528;
            font_info.char_infos[i].width    = 20;
            // ':' ends on row 44+66-1 = 109, one row above '.', which ends on row 110.
            font_info.char_infos[i].height   = 66;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 44;
            font_info.char_infos[i].xadvance = 26;
        }
        { int i = 59; // ;
            font_info.char_infos[i].x        = 479;
            font_info.char_infos[i].y        = 360;
            font_info.char_infos[i].width    = 20;
            // ';' ends on row 44+86-1 = 129, the same bottom row as ','.
            font_info.char_infos[i].height   = 86;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 44;
            font_info.char_infos[i].xadvance = 27;
        }
        { int i = 60; // <
            font_info.char_infos[i].x        = 387;
            font_info.char_infos[i].y        = 518;
            font_info.char_infos[i].width    = 54;
            font_info.char_infos[i].height   = 61;
            font_info.char_infos[i].xoffset  = 2;
            font_info.char_infos[i].yoffset  = 36;
            // '<' draws on columns 2 to 55 and '>' on columns 4 to 57, both with an advance of 60.
            // That leaves 4 px after '<' and 2 px after '>'.
            font_info.char_infos[i].xadvance = 60;
        }
        { int i = 61; // =
            font_info.char_infos[i].x        = 517;
            font_info.char_infos[i].y        = 515;
            font_info.char_infos[i].width    = 53;
            font_info.char_infos[i].height   = 31;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 49;
            font_info.char_infos[i].xadvance = 59;
        }
        { int i = 62; // >
            font_info.char_infos[i].x        = 332;
            font_info.char_infos[i].y        = 528;
            font_info.char_infos[i].width    = 54;
            font_info.char_infos[i].height   = 61;
            font_info.char_infos[i].xoffset  = 4;
            font_info.char_infos[i].yoffset  = 36;
            font_info.char_infos[i].xadvance = 60;
        }
        { int i = 63; // ?
            font_info.char_infos[i].x        = 323;
            font_info.char_infos[i].y        = 270;
            font_info.char_infos[i].width    = 52;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 0;
            font_info.char_infos[i].yoffset  = 22;
            // '?' starts at xoffset 0 and ends at column 51, which leaves 3 px before the next
            // glyph at 55.
            font_info.char_infos[i].xadvance = 55;
        }
        { int i = 65; // A
            // Glyphs with negative xoffset and an advance smaller than their width overlap their
            // neighbours on purpose. For 'A', 63 px of ink is drawn from -2 with an advance of 59.
            font_info.char_infos[i].x        = 0;
            font_info.char_infos[i].y        = 111;
            font_info.char_infos[i].width    = 63;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = -2;
            font_info.char_infos[i].yoffset  = 22;
            font_info.char_infos[i].xadvance = 59;
        }
        { int i = 66; // B
            font_info.char_infos[i].x        = 328;
            font_info.char_infos[i].y        = 180;
            font_info.char_infos[i].width    = 53;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            // 'B', 'C', 'D', 'G', 'H', 'O', 'P', 'R', 'S' and 'U' all use a 3 px offset, 53 or 54
            // px of ink and an advance of 59 to 61.
            font_info.char_infos[i].xadvance = 60;
        }
        { int i = 67; // C
            font_info.char_infos[i].x        = 382;
            font_info.char_infos[i].y        = 180;
            font_info.char_infos[i].width    = 53;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            font_info.char_infos[i].xadvance = 59;
        }
        { int i = 68; // D
            font_info.char_infos[i].x        = 489;
            font_info.char_infos[i].y        = 90;
            font_info.char_infos[i].width    = 54;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            font_info.char_infos[i].xadvance = 60;
        }
        { int i = 69; // E
            font_info.char_infos[i].x        = 252;
            font_info.char_infos[i].y        = 370;
            font_info.char_infos[i].width    = 47;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            // 'E' draws on columns 3 to 49, which leaves 2 px free before the advance of 52.
            font_info.char_infos[i].xadvance = 52;
        }
        { int i = 70; // F
            font_info.char_infos[i].x        = 204;
            font_info.char_infos[i].y        = 374;
            font_info.char_infos[i].width    = 47;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            // 'F' has the same ink columns as 'E' (3 to 49), but its advance of 49 puts its last
            // column on the next glyph's first column.
            font_info.char_infos[i].xadvance = 49;
        }
        { int i = 71; // G
            font_info.char_infos[i].x        = 55;
            font_info.char_infos[i].y        = 201;
            font_info.char_infos[i].width    = 54;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            font_info.char_infos[i].xadvance = 61;
        }
        { int i = 72; // H
            font_info.char_infos[i].x        = 110;
            font_info.char_infos[i].y        = 194;
            font_info.char_infos[i].width    = 54;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            font_info.char_infos[i].xadvance = 60;
        }
        { int i = 73; // I
            font_info.char_infos[i].x        = 415;
            font_info.char_infos[i].y        = 360;
            font_info.char_infos[i].width    = 21;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            // The advance of 27 is 3 px, 21 px of ink and 3 px. 'l' uses the same margins at width
            // 20, giving 26.
            font_info.char_infos[i].xadvance = 27;
        }
        { int i = 74; // J
            font_info.char_infos[i].x        = 51;
            font_info.char_infos[i].y        = 381;
            font_info.char_infos[i].width    = 50;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 2;
            font_info.char_infos[i].yoffset  = 22;
            // 'J' draws on columns 2 to 51, which leaves 4 px free before the advance of 56.
            font_info.char_infos[i].xadvance = 56;
        }
        { int i = 75; // K
            font_info.char_infos[i].x        = 313;
            font_info.char_infos[i].y        = 90;
            font_info.char_infos[i].width    = 60;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            // 'K' draws on columns 3 to 62 against an advance of 60, so it reaches 3 px into the
            // next glyph.
            font_info.char_infos[i].xadvance = 60;
        }
        { int i = 76; // L
            font_info.char_infos[i].x        = 300;
            font_info.char_infos[i].y        = 369;
            font_info.char_infos[i].width    = 43;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            // 'L' draws on columns 3 to 45 against an advance of 45, so its last column overlaps
            // the next glyph by 1 px.
            font_info.char_infos[i].xadvance = 45;
        }
        { int i = 77; // M
            font_info.char_infos[i].x        = 433;
            font_info.char_infos[i].y        = 0;
            font_info.char_infos[i].width    = 80;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            // The advance of 87 is 3 px, 80 px of ink and 4 px.
            font_info.char_infos[i].xadvance = 87;
        }
        { int i = 78; // N
            font_info.char_infos[i].x        = 64;
            font_info.char_infos[i].y        = 104;
            font_info.char_infos[i].width    = 62;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            // The advance of 68 is 3 px, 62 px of ink and 3 px.
            font_info.char_infos[i].xadvance = 68;
        }
        { int i = 79; // O
            font_info.char_infos[i].x        = 165;
            font_info.char_infos[i].y        = 190;
            font_info.char_infos[i].width    = 54;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            font_info.char_infos[i].xadvance = 60;
        }
        { int i = 80; // P
            font_info.char_infos[i].x        = 0;
            font_info.char_infos[i].y        = 201;
            font_info.char_infos[i].width    = 54;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            font_info.char_infos[i].xadvance = 59;
        }
        { int i = 81; // Q
            // 'Q' is 103 tall against 89 for the other capitals, so its tail drops 14 px below the
            // baseline.
            font_info.char_infos[i].x        = 30;
            font_info.char_infos[i].y        = 0;
            font_info.char_infos[i].width    = 54;
            font_info.char_infos[i].height   = 103;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            font_info.char_infos[i].xadvance = 60;
        }
        { int i = 82; // R
            font_info.char_infos[i].x        = 216;
            font_info.char_infos[i].y        = 280;
            font_info.char_infos[i].width    = 53;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            font_info.char_infos[i].xadvance = 60;
        }
        { int i = 83; // S
            font_info.char_infos[i].x        = 162;
            font_info.char_infos[i].y        = 284;
            font_info.char_infos[i].width    = 53;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            font_info.char_infos[i].xadvance = 60;
        }
        { int i = 84; // T
            font_info.char_infos[i].x        = 270;
            font_info.char_infos[i].y        = 279;
            font_info.char_infos[i].width    = 52;
            font_info.char_infos[i].height   = 89;
            // 'T', 'V', 'Y' and 'x' have the largest negative offsets so that their diagonal or
            // overhanging strokes tuck under neighbouring glyphs.
            font_info.char_infos[i].xoffset  = -3;
            font_info.char_infos[i].yoffset  = 22;
            // 'T' also runs past its advance on the right. Its ink covers columns -3 to 48 against
            // an advance of 46, so it enters the next glyph by 3 px.
            font_info.char_infos[i].xadvance = 46;
        }
        { int i = 85; // U
            font_info.char_infos[i].x        = 544;
            font_info.char_infos[i].y        = 90;
            font_info.char_infos[i].width    = 54;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            font_info.char_infos[i].xadvance = 60;
        }
        { int i = 86; // V
            font_info.char_infos[i].x        = 127;
            font_info.char_infos[i].y        = 100;
            font_info.char_infos[i].width    = 62;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = -3;
            font_info.char_infos[i].yoffset  = 22;
            // 'V' covers columns -3 to 58 against an advance of 56, which puts 3 px into the next
            // glyph.
            font_info.char_infos[i].xadvance = 56;
        }
        { int i = 87; // W
            font_info.char_infos[i].x        = 247;
            font_info.char_infos[i].y        = 0;
            font_info.char_infos[i].width    = 96;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = -1;
            font_info.char_infos[i].yoffset  = 22;
            // 'W' covers columns -1 to 94 against an advance of 94, which puts 1 px into the next
            // glyph.
            font_info.char_infos[i].xadvance = 94;
        }
        { int i = 88; // X
            font_info.char_infos[i].x        = 514;
            font_info.char_infos[i].y        = 0;
            font_info.char_infos[i].width    = 64;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = -2;
            font_info.char_infos[i].yoffset  = 22;
            // 'X' covers columns -2 to 61 against an advance of 60, which puts 2 px into the next
            // glyph.
            font_info.char_infos[i].xadvance = 60;
        }
        { int i = 89; // Y
            font_info.char_infos[i].x        = 190;
            font_info.char_infos[i].y        = 99;
            font_info.char_infos[i].width    = 61;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = -4;
            font_info.char_infos[i].yoffset  = 22;
            // 'Y' covers columns -4 to 56 against an advance of 53, which puts 4 px into the next
            // glyph.
            font_info.char_infos[i].xadvance = 53;
        }
        { int i = 90; // Z
            font_info.char_infos[i].x        = 274;
            font_info.char_infos[i].y        = 180;
            font_info.char_infos[i].width    = 53;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 1;
            font_info.char_infos[i].yoffset  = 22;
            // 'Z' covers columns 1 to 53, which leaves 2 px free before the advance of 56.
            font_info.char_infos[i].xadvance = 56;
        }
        { int i = 91; // [
            font_info.char_infos[i].x        = 193;
            font_info.char_infos[i].y        = 0;
            font_info.char_infos[i].width    = 26;
            font_info.char_infos[i].height   = 98;
            font_info.char_infos[i].xoffset  = 4;
            font_info.char_infos[i].yoffset  = 17;
            // '[' covers columns 4 to 29 against an advance of 28, so it reaches 2 px into the
            // next glyph. ']' covers columns -1 to 24 and leaves 3 px free.
            font_info.char_infos[i].xadvance = 28;
        }
        { int i = 93; // ]
            font_info.char_infos[i].x        = 220;
            font_info.char_infos[i].y        = 0;
            font_info.char_infos[i].width    = 26;
            font_info.char_infos[i].height   = 97;
            font_info.char_infos[i].xoffset  = -1;
            font_info.char_infos[i].yoffset  = 18;
            font_info.char_infos[i].xadvance = 28;
        }
        { int i = 97; // a
            // Lowercase body glyphs are 67 tall at yoffset 44, so they end at 44+67 = 111, the
            // same bottom as the capitals.
            font_info.char_infos[i].x        = 227;
            font_info.char_infos[i].y        = 464;
            font_info.char_infos[i].width    = 52;
            font_info.char_infos[i].height   = 67;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 44;
            // 'a' covers columns 3 to 54, which leaves 3 px free before the advance of 58.
            font_info.char_infos[i].xadvance = 58;
        }
        { int i = 98; // b
            font_info.char_infos[i].x        = 0;
            font_info.char_infos[i].y        = 381;
            font_info.char_infos[i].width    = 50;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 4;
            font_info.char_infos[i].yoffset  = 22;
            // 'b', 'g' and 'y' are drawn at offset 4 with width 50, so they cover columns 4 to 53
            // and leave 4 px free before the advance of 58.
            font_info.char_infos[i].xadvance = 58;
        }
        { int i = 99; // c
            font_info.char_infos[i].x        = 333;
            font_info.char_infos[i].y        = 459;
            font_info.char_infos[i].width    = 51;
            font_info.char_infos[i].height   = 67;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 44;
            font_info.char_infos[i].xadvance = 58;
        }
        { int i = 100; // d
            font_info.char_infos[i].x        = 428;
            font_info.char_infos[i].y        = 270;
            font_info.char_infos[i].width    = 51;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            font_info.char_infos[i].xadvance = 58;
        }
        { int i = 101; // e
            font_info.char_infos[i].x        = 280;
            font_info.char_infos[i].y        = 460;
            font_info.char_infos[i].width    = 52;
            font_info.char_infos[i].height   = 67;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 44;
            font_info.char_infos[i].xadvance = 59;
        }
        { int i = 102; // f
            font_info.char_infos[i].x        = 344;
            font_info.char_infos[i].y        = 360;
            font_info.char_infos[i].width    = 37;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = -1;
            font_info.char_infos[i].yoffset  = 22;
            // 'f' covers columns -1 to 35 against an advance of 34, which puts 2 px into the next
            // glyph.
            font_info.char_infos[i].xadvance = 34;
        }
        { int i = 103; // g
            // Descenders ('g', 'p', 'q', 'y') keep the 89 height but start at 44, reaching 133.
            // This is past the 132 line height, by 1 px.
            font_info.char_infos[i].x        = 102;
            font_info.char_infos[i].y        = 381;
            font_info.char_infos[i].width    = 50;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 4;
            font_info.char_infos[i].yoffset  = 44;
            font_info.char_infos[i].xadvance = 58;
        }
        { int i = 104; // h
            font_info.char_infos[i].x        = 480;
            font_info.char_infos[i].y        = 270;
            font_info.char_infos[i].width    = 51;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            font_info.char_infos[i].xadvance = 58;
        }
        { int i = 105; // i
            font_info.char_infos[i].x        = 458;
            font_info.char_infos[i].y        = 360;
            font_info.char_infos[i].width    = 20;
            font_info.char_infos[i].height   = 88;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 23;
            // 'i' starts one row below the capitals, at row 23, but ends on the same row, 23+88-1
            // = 110.
            font_info.char_infos[i].xadvance = 27;
        }
        { int i = 106; // j
            // 'j' is the tallest glyph (110) and has the largest left shift (-5), so its hook runs
            // under the previous character.
            font_info.char_infos[i].x        = 0;
            font_info.char_infos[i].y        = 0;
            font_info.char_infos[i].width    = 29;
            font_info.char_infos[i].height   = 110;
            font_info.char_infos[i].xoffset  = -5;
            font_info.char_infos[i].yoffset  = 23;
            font_info.char_infos[i].xadvance = 27;
        }
        { int i = 107; // k
            font_info.char_infos[i].x        = 374;
            font_info.char_infos[i].y        = 90;
            font_info.char_infos[i].width    = 58;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            // 'k' covers columns 3 to 60 against an advance of 56, which puts 5 px into the next
            // glyph.
            font_info.char_infos[i].xadvance = 56;
        }
        { int i = 108; // l
            font_info.char_infos[i].x        = 437;
            font_info.char_infos[i].y        = 360;
            font_info.char_infos[i].width    = 20;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 22;
            font_info.char_infos[i].xadvance = 26;
        }
        { int i = 109; // m
            font_info.char_infos[i].x        = 90;
            font_info.char_infos[i].y        = 471;
            font_info.char_infos[i].width    = 82;
            font_info.char_infos[i].height   = 67;
            font_info.char_infos[i].xoffset  = 4;
            font_info.char_infos[i].yoffset  = 44;
            // The advance of 89 is 4 px, 82 px of ink and 3 px.
            font_info.char_infos[i].xadvance = 89;
        }
        { int i = 110; // n
            font_info.char_infos[i].x        = 385;
            font_info.char_infos[i].y        = 450;
            font_info.char_infos[i].width    = 51;
            font_info.char_infos[i].height   = 67;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 44;
            font_info.char_infos[i].xadvance = 58;
        }
        { int i = 111; // o
            font_info.char_infos[i].x        = 437;
            font_info.char_infos[i].y        = 450;
            font_info.char_infos[i].width    = 51;
            font_info.char_infos[i].height   = 67;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 44;
            font_info.char_infos[i].xadvance = 58;
        }
        { int i = 112; // p
            font_info.char_infos[i].x        = 376;
            font_info.char_infos[i].y        = 270;
            font_info.char_infos[i].width    = 51;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 44;
            // 'p' and 'q' are 51 wide at offset 3, so they end at column 53, the same right edge
            // as 'g' and 'y' at offset 4 and width 50.
            font_info.char_infos[i].xadvance = 58;
        }
        { int i = 113; // q
            font_info.char_infos[i].x        = 532;
            font_info.char_infos[i].y        = 270;
            font_info.char_infos[i].width    = 51;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 44;
            font_info.char_infos[i].xadvance = 58;
        }
        { int i = 114; // r
            font_info.char_infos[i].x        = 275;
            font_info.char_infos[i].y        = 532;
            font_info.char_infos[i].width    = 35;
            font_info.char_infos[i].height   = 67;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 44;
            // 'r' covers columns 3 to 37 against an advance of 36, which puts 2 px into the next
            // glyph.
            font_info.char_infos[i].xadvance = 36;
        }
        { int i = 115; // s
            font_info.char_infos[i].x        = 489;
            font_info.char_infos[i].y        = 447;
            font_info.char_infos[i].width    = 51;
            font_info.char_infos[i].height   = 67;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 44;
            font_info.char_infos[i].xadvance = 57;
        }
        { int i = 116; // t
            font_info.char_infos[i].x        = 500;
            font_info.char_infos[i].y        = 360;
            font_info.char_infos[i].width    = 37;
            font_info.char_infos[i].height   = 82;
            font_info.char_infos[i].xoffset  = -1;
            font_info.char_infos[i].yoffset  = 29;
            // 't' covers rows 29 to 110, so it is shorter than the ascenders but ends on the same
            // row. Its columns run from -1 to 35 against an advance of 35.
            font_info.char_infos[i].xadvance = 35;
        }
        { int i = 117; // u
            font_info.char_infos[i].x        = 541;
            font_info.char_infos[i].y        = 428;
            font_info.char_infos[i].width    = 51;
            font_info.char_infos[i].height   = 67;
            font_info.char_infos[i].xoffset  = 3;
            font_info.char_infos[i].yoffset  = 44;
            font_info.char_infos[i].xadvance = 58;
        }
        { int i = 118; // v
            font_info.char_infos[i].x        = 173;
            font_info.char_infos[i].y        = 471;
            font_info.char_infos[i].width    = 53;
            font_info.char_infos[i].height   = 67;
            font_info.char_infos[i].xoffset  = -2;
            font_info.char_infos[i].yoffset  = 44;
            // 'v' covers columns -2 to 50 against an advance of 49, which puts 2 px into the next
            // glyph.
            font_info.char_infos[i].xadvance = 49;
        }
        { int i = 119; // w
            font_info.char_infos[i].x        = 0;
            font_info.char_infos[i].y        = 471;
            font_info.char_infos[i].width    = 89;
            font_info.char_infos[i].height   = 67;
            font_info.char_infos[i].xoffset  = -2;
            font_info.char_infos[i].yoffset  = 44;
            // 'w' covers columns -2 to 86 against an advance of 85, which puts 2 px into the next
            // glyph.
            font_info.char_infos[i].xadvance = 85;
        }
        { int i = 120; // x
            font_info.char_infos[i].x        = 538;
            font_info.char_infos[i].y        = 360;
            font_info.char_infos[i].width    = 59;
            font_info.char_infos[i].height   = 67;
            font_info.char_infos[i].xoffset  = -3;
            font_info.char_infos[i].yoffset  = 44;
            // 'x' covers columns -3 to 55 against an advance of 53, which puts 3 px into the next
            // glyph.
            font_info.char_infos[i].xadvance = 53;
        }
        { int i = 121; // y
            font_info.char_infos[i].x        = 153;
            font_info.char_infos[i].y        = 381;
            font_info.char_infos[i].width    = 50;
            font_info.char_infos[i].height   = 89;
            font_info.char_infos[i].xoffset  = 4;
            font_info.char_infos[i].yoffset  = 44;
            font_info.char_infos[i].xadvance = 58;
        }
        { int i = 122; // z
            font_info.char_infos[i].x        = 227;
            font_info.char_infos[i].y        = 532;
            font_info.char_infos[i].width    = 47;
            font_info.char_infos[i].height   = 67;
            font_info.char_infos[i].xoffset  = 0;
            font_info.char_infos[i].yoffset  = 44;
            // 'z' covers columns 0 to 46, exactly its advance of 47, with no margin on either
            // side.
            font_info.char_infos[i].xadvance = 47;
        }
    }

    /// <summary>
    /// Called once per frame. It eases the current colours (C_*) toward their goal colours (G_*),
    /// re-rolls the flicker and poison tints, and then handles the floor flash. Colour values are
    /// read by the renderer after this returns.
    /// </summary>
    public void BlendColors ()
    {
        // color_blend decays geometrically by BLEND_F each frame. Once it falls below 0.001, the
        // easing block stops running and the current colours stay where they ended. To restart the
        // easing, set color_blend back above that threshold.
        color_blend *= BLEND_F;

        // C_wall1 is re-rolled first, as the world colour with 0 to 10% extra brightness. The
        // blend below then mixes this flicker with G_wall1, so the flicker is damped while
        // blending is active. It runs at full strength once blending has stopped.
        C_wall1  = HSBColor.ConvertToColor (world_hue, world_sat, UnityEngine.Random.Range(1f, 1.1f)*world_bright);

        // One random shift is shared by all six poison tints, so they move together each frame.
        // The hues run from 1.00+rand to 1.05+rand, which covers 0.95 to 1.15 across the possible
        // rand range.
        float rand = UnityEngine.Random.Range(-0.05f,0.1f);
        // The poison shades go from darker and fully saturated (0) to bright and pale (5). Only
        // the hue changes from frame to frame.
        C_poison0= HSBColor.ConvertToColor (1.00f+rand, 1, 0.65f);
        // The poison tints are assigned outright, outside the easing block. They keep changing
        // every frame even after color_blend has decayed, and they have no G_ goal to settle on.
        C_poison1= HSBColor.ConvertToColor (1.01f+rand, 1, 0.80f);
        C_poison2= HSBColor.ConvertToColor (1.02f+rand, .95f, .95f);
        C_poison3= HSBColor.ConvertToColor (1.03f+rand, 0.9f, 1f);
        // From tint 3 on, brightness stays at 1 and only saturation drops, from 0.9 to 0.7 to 0.5,
        // so tints 3 to 5 differ only in how pale they are.
        C_poison4= HSBColor.ConvertToColor (1.04f+rand, 0.7f, 1f);
        C_poison5= HSBColor.ConvertToColor (1.05f+rand, 0.5f, 1f);

        // Skips the per-frame work once the easing has died out, including the camera calls.
        if(color_blend > 0.001f)
        {
            // Each step keeps BLEND_F of the old colour and moves 1-BLEND_F toward the goal. For
            // example, with BLEND_F = 0.9, a gap of 1.0 shrinks to 0.9, then 0.81, and so on. The
            // colour approaches the goal but never reaches it exactly.
            C_water1 = C_water1 * BLEND_F + G_water1 * (1f-BLEND_F);
            // color_blend and every gap in this block shrink by the same BLEND_F each frame. Say
            // color_blend was set to 1 when new goals were chosen. Then after k frames each
            // remaining gap is color_blend times its starting size, and at the last run just over
            // a thousandth of each change is left undone. The two weights sum to 1, so a colour
            // already equal to its goal stays there apart from float rounding.
            C_floor1 = C_floor1 * BLEND_F + G_floor1 * (1f-BLEND_F);
            // C_wall1 has just been re-rolled, so this line mixes a fresh flicker with G_wall1
            // rather than easing last frame's value. C_wall1 therefore never settles on G_wall1:
            // each frame the block runs, it is BLEND_F parts flicker and 1-BLEND_F parts goal.
            C_wall1  = C_wall1 * BLEND_F  + G_wall1  * (1f-BLEND_F);
            C_wall3  = C_wall3 * BLEND_F  + G_wall3  * (1f-BLEND_F);
            C_wall4  = C_wall4 * BLEND_F  + G_wall4  * (1f-BLEND_F);
            C_wall5  = C_wall5 * BLEND_F  + G_wall5  * (1f-BLEND_F);
            C_wall6  = C_wall6 * BLEND_F  + G_wall6  * (1f-BLEND_F);
            C_wall7  = C_wall7 * BLEND_F  + G_wall7  * (1f-BLEND_F);

            // Unity's Color multiply and add operators act on all four channels, so alpha is eased
            // along with red, green and blue.
            C_water2 = C_water2 * BLEND_F + G_water2 * (1f-BLEND_F);
            // C_floor2 is eased here, but the flash logic at the end always replaces it in the
            // same frame. This line therefore only matters for the value the later Lerp starts
            // from.
            C_floor2 = C_floor2 * BLEND_F + G_floor2 * (1f-BLEND_F);
            // When the floor flash is off, the C_floor2 value eased above is pulled another 10% by
            // the final Lerp. Its gap therefore shrinks by BLEND_F times 0.9 each frame while this
            // block runs, which is 0.81 for BLEND_F = 0.9, and by 0.9 each frame after the block
            // stops.
            C_wall2  = C_wall2 * BLEND_F  + G_wall2  * (1f-BLEND_F);

            // As a worked case, start from color_blend = 1 with BLEND_F = 0.9. Then 0.9^65 ≈
            // 0.00106 still passes the test and 0.9^66 ≈ 0.00095 does not, so the block runs on 65
            // calls. A color_blend of 0 or below never passes the test. With BLEND_F at 1 or more,
            // a color_blend above 0.001 never drops below it.
            C_shadow_floor = C_shadow_floor * BLEND_F  + G_shadow_floor  * (1f-BLEND_F);
            C_shadow_wall  = C_shadow_wall * BLEND_F   + G_shadow_wall   * (1f-BLEND_F);
            C_shadow_room  = C_shadow_room * BLEND_F   + G_shadow_room   * (1f-BLEND_F);

            C_totem0  = C_totem0 * BLEND_F  + G_totem0  * (1f-BLEND_F);
            C_totem1  = C_totem1 * BLEND_F  + G_totem1  * (1f-BLEND_F);
            C_totem2  = C_totem2 * BLEND_F  + G_totem2  * (1f-BLEND_F);

            // C_bg is eased before the SetBGColor call below, so the camera gets this frame's
            // value rather than last frame's.
            C_bg     = C_bg * BLEND_F      + G_bg       * (1f-BLEND_F);
            C_ui0    = C_ui0 * BLEND_F     + G_ui0  * (1f-BLEND_F);
            C_ui1    = C_ui1 * BLEND_F     + G_ui1  * (1f-BLEND_F);
            C_ui2    = C_ui2 * BLEND_F     + G_ui2  * (1f-BLEND_F);
            C_ui3    = C_ui3 * BLEND_F     + G_ui3  * (1f-BLEND_F);
            C_ui4    = C_ui4 * BLEND_F     + G_ui4  * (1f-BLEND_F);

            // Overlay brightness and background are pushed to the camera only while blending is
            // active. Changes made after the blend has decayed are not sent from here.
            overlay_brightness = overlay_brightness*BLEND_F + G_overlay_brightness * (1f-BLEND_F);
            // The camera gets the eased value, not G_overlay_brightness itself. So the first call
            // after a new goal passes on only a 1-BLEND_F share of the change, which is 10% for
            // BLEND_F = 0.9.
            camera.SetOverlayBrightness (overlay_brightness);
            // After these calls only C_floor2 changes. In the flash branch, Color.Lerp clamps its
            // t to 0..1. With bg_flash_blue at 0.4 the floor lands 20% to 40% of the way to
            // C_wall1, and any bg_flash_blue of 2 or more always gives C_wall1 exactly. That
            // target is C_wall1 as left after the block, so it still flickers. This method reads
            // bg_flash_blue but never lowers it.
            camera.SetBGColor (C_bg);
        }

        // This must run after the blend block, or the flash would be overwritten. While
        // bg_flash_blue is positive, the floor jumps to a random 50 to 100% of the way from its
        // goal toward the flickering wall colour, scaled by bg_flash_blue. Otherwise it recovers
        // 10% of the way toward G_floor2 each frame. Its easing goes on even after color_blend has
        // died out.
        if(bg_flash_blue > 0)
            C_floor2 = UnityEngine.Color.Lerp(G_floor2, C_wall1, UnityEngine.Random.Range(0.5f, 1f) * bg_flash_blue);
        else
            C_floor2 = UnityEngine.Color.Lerp(C_floor2, G_floor2, 0.1f);
    }
}
}
