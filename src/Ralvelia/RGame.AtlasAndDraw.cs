/*
 * Fills a texture atlas with fixed sprite rectangles, caches the four render-layer targets, and
 * draws each frame in four layer passes. InitAtlas0 allocates a 153-entry coordinate table for a
 * 2048 by 2048 sheet and writes each rectangle by index. InitDrawing copies four entries of the
 * game manager's render-layer table into fields, and Draw later hands those fields to
 * StartDrawing, so InitDrawing has to run before the first Draw. Draw selects atlas[0], issues the
 * scene draws on the base layer, additive particles on their own layer, then the UI on the overlay
 * layer. DrawGrid paints the flickering 25 by 15 tile background that Draw shows while
 * main_bg_fade is above zero.
 */
using UnityEngine;
using System;
using Ralvelia;

namespace Ralvelia {
public partial class RGame{

	/// <summary>
	/// Builds the lookup table for one atlas by writing a fixed left, top, width and height for
	/// every index from 0 to 152. The index is the only key to a rectangle, so inserting, removing
	/// or reordering an entry changes which rectangle every later index returns. Nothing here is
	/// computed from the texture itself, so if the sheet is repacked these numbers have to be
	/// rewritten to match it.
	/// </summary>
	public void InitAtlas0( GameAtlas atlas ){

		// Sheet size in pixels; the rectangles below sit inside it, e.g. entry 61 ends at 1944 +
		// 101 = 2045, just short of the 2048 edge.
		atlas.width = 2048;
		atlas.height = 2048;

		// A fresh array replaces any earlier table on this atlas; its length of 153 fixes the
		// valid indices at 0 to 152, and a write or read at 153 would throw
		// IndexOutOfRangeException.
		atlas.coordinates = new AtlasCoord[153];
		


		// Each entry is set as four consecutive assignments in the order left, top, width, height,
		// with left and top giving the rectangle's corner on the sheet.
		atlas.coordinates[0].left = 950;
		atlas.coordinates[0].top = 1;
		atlas.coordinates[0].width = 299;
		atlas.coordinates[0].height = 299;
		// Neighbouring rectangles on a row are spaced two pixels apart: entry 0 spans 950 to 950 +
		// 299 = 1249, and entry 1 starts at 1251.
		atlas.coordinates[1].left = 1251;
		atlas.coordinates[1].top = 1;
		atlas.coordinates[1].width = 299;
		atlas.coordinates[1].height = 299;
		atlas.coordinates[2].left = 166;
		atlas.coordinates[2].top = 770;
		atlas.coordinates[2].width = 163;
		atlas.coordinates[2].height = 163;
		atlas.coordinates[3].left = 331;
		atlas.coordinates[3].top = 770;
		atlas.coordinates[3].width = 163;
		atlas.coordinates[3].height = 163;
		atlas.coordinates[4].left = 706;
		atlas.coordinates[4].top = 699;
		atlas.coordinates[4].width = 163;
		// The largest rectangle, 600 by 600 at the sheet's corner offset of 1, 1; the next
		// rectangle along the top row, entry 150, starts at 1 + 600 + 2 = 603.
		atlas.coordinates[4].height = 163;
		atlas.coordinates[5].left = 900;
		atlas.coordinates[5].top = 688;
		atlas.coordinates[5].width = 163;
		atlas.coordinates[5].height = 163;
		atlas.coordinates[6].left = 1;
		atlas.coordinates[6].top = 770;
		atlas.coordinates[6].width = 163;
		atlas.coordinates[6].height = 163;
		atlas.coordinates[7].left = 1682;
		atlas.coordinates[7].top = 758;
		atlas.coordinates[7].width = 163;
		atlas.coordinates[7].height = 163;
		atlas.coordinates[8].left = 1230;
		atlas.coordinates[8].top = 692;
		atlas.coordinates[8].width = 163;
		atlas.coordinates[8].height = 163;
		atlas.coordinates[9].left = 496;
		atlas.coordinates[9].top = 770;
		atlas.coordinates[9].width = 163;
		atlas.coordinates[9].height = 163;
		atlas.coordinates[10].left = 1065;
		atlas.coordinates[10].top = 692;
		atlas.coordinates[10].width = 163;
		atlas.coordinates[10].height = 163;
		atlas.coordinates[11].left = 1847;
		atlas.coordinates[11].top = 758;
		atlas.coordinates[11].width = 163;
		atlas.coordinates[11].height = 163;
		atlas.coordinates[12].left = 1107;
		atlas.coordinates[12].top = 1289;
		atlas.coordinates[12].width = 112;
		atlas.coordinates[12].height = 128;
		atlas.coordinates[13].left = 128;
		atlas.coordinates[13].top = 1561;
		atlas.coordinates[13].width = 99;
		atlas.coordinates[13].height = 120;
		atlas.coordinates[14].left = 1180;
		atlas.coordinates[14].top = 1686;
		atlas.coordinates[14].width = 103;
		atlas.coordinates[14].height = 103;
		atlas.coordinates[15].left = 1148;
		atlas.coordinates[15].top = 1556;
		atlas.coordinates[15].width = 128;
		atlas.coordinates[15].height = 128;
		atlas.coordinates[16].left = 1408;
		atlas.coordinates[16].top = 1556;
		atlas.coordinates[16].width = 128;
		atlas.coordinates[16].height = 128;
		atlas.coordinates[17].left = 1018;
		atlas.coordinates[17].top = 1556;
		atlas.coordinates[17].width = 128;
		atlas.coordinates[17].height = 128;
		atlas.coordinates[18].left = 1278;
		atlas.coordinates[18].top = 1556;
		atlas.coordinates[18].width = 128;
		atlas.coordinates[18].height = 128;
		atlas.coordinates[19].left = 1977;
		atlas.coordinates[19].top = 301;
		atlas.coordinates[19].width = 16;
		atlas.coordinates[19].height = 16;
		atlas.coordinates[20].left = 1;
		atlas.coordinates[20].top = 935;
		atlas.coordinates[20].width = 64;
		atlas.coordinates[20].height = 64;
		atlas.coordinates[21].left = 1750;
		atlas.coordinates[21].top = 219;
		atlas.coordinates[21].width = 16;
		atlas.coordinates[21].height = 128;
		atlas.coordinates[22].left = 2015;
		atlas.coordinates[22].top = 131;
		atlas.coordinates[22].width = 16;
		atlas.coordinates[22].height = 128;
		atlas.coordinates[23].left = 1779;
		atlas.coordinates[23].top = 1;
		atlas.coordinates[23].width = 196;
		atlas.coordinates[23].height = 196;
		atlas.coordinates[24].left = 1552;
		atlas.coordinates[24].top = 219;
		atlas.coordinates[24].width = 196;
		atlas.coordinates[24].height = 196;
		atlas.coordinates[25].left = 1148;
		atlas.coordinates[25].top = 302;
		atlas.coordinates[25].width = 194;
		atlas.coordinates[25].height = 194;
		atlas.coordinates[26].left = 1779;
		atlas.coordinates[26].top = 199;
		atlas.coordinates[26].width = 196;
		atlas.coordinates[26].height = 196;
		atlas.coordinates[27].left = 1344;
		atlas.coordinates[27].top = 302;
		atlas.coordinates[27].width = 194;
		atlas.coordinates[27].height = 194;
		atlas.coordinates[28].left = 1579;
		atlas.coordinates[28].top = 1555;
		atlas.coordinates[28].width = 144;
		atlas.coordinates[28].height = 128;
		atlas.coordinates[29].left = 950;
		atlas.coordinates[29].top = 302;
		atlas.coordinates[29].width = 196;
		atlas.coordinates[29].height = 196;
		atlas.coordinates[30].left = 1538;
		atlas.coordinates[30].top = 1685;
		atlas.coordinates[30].width = 112;
		atlas.coordinates[30].height = 112;
		atlas.coordinates[31].left = 1088;
		atlas.coordinates[31].top = 500;
		atlas.coordinates[31].width = 16;
		atlas.coordinates[31].height = 128;
		atlas.coordinates[32].left = 900;
		atlas.coordinates[32].top = 339;
		// Entries 148 and 149 share the same 851 by 144 size, at different positions on the sheet.
		atlas.coordinates[32].width = 36;
		atlas.coordinates[32].height = 148;
		// Starts at 603, two pixels after entry 37 ends, and is 345 wide, so it ends at 948, two
		// pixels before entry 0 at 950.
		atlas.coordinates[33].left = 2015;
		atlas.coordinates[33].top = 261;
		atlas.coordinates[33].width = 16;
		atlas.coordinates[33].height = 128;
		atlas.coordinates[34].left = 1977;
		atlas.coordinates[34].top = 1;
		atlas.coordinates[34].width = 36;
		atlas.coordinates[34].height = 148;
		atlas.coordinates[35].left = 2015;
		atlas.coordinates[35].top = 1;
		atlas.coordinates[35].width = 16;
		atlas.coordinates[35].height = 128;
		atlas.coordinates[36].left = 1977;
		atlas.coordinates[36].top = 151;
		atlas.coordinates[36].width = 36;
		atlas.coordinates[36].height = 148;
		atlas.coordinates[37].left = 1;
		atlas.coordinates[37].top = 1;
		atlas.coordinates[37].width = 600;
		atlas.coordinates[37].height = 600;
		atlas.coordinates[38].left = 539;
		atlas.coordinates[38].top = 1293;
		atlas.coordinates[38].width = 132;
		atlas.coordinates[38].height = 132;
		atlas.coordinates[39].left = 673;
		atlas.coordinates[39].top = 1293;
		atlas.coordinates[39].width = 132;
		atlas.coordinates[39].height = 132;
		atlas.coordinates[40].left = 1499;
		atlas.coordinates[40].top = 1288;
		atlas.coordinates[40].width = 132;
		atlas.coordinates[40].height = 132;
		atlas.coordinates[41].left = 973;
		atlas.coordinates[41].top = 1288;
		atlas.coordinates[41].width = 132;
		atlas.coordinates[41].height = 132;
		atlas.coordinates[42].left = 1231;
		atlas.coordinates[42].top = 1288;
		atlas.coordinates[42].width = 132;
		atlas.coordinates[42].height = 132;
		atlas.coordinates[43].left = 1365;
		atlas.coordinates[43].top = 1288;
		atlas.coordinates[43].width = 132;
		atlas.coordinates[43].height = 132;
		atlas.coordinates[44].left = 267;
		atlas.coordinates[44].top = 1428;
		atlas.coordinates[44].width = 131;
		atlas.coordinates[44].height = 131;
		atlas.coordinates[45].left = 1529;
		atlas.coordinates[45].top = 778;
		atlas.coordinates[45].width = 151;
		atlas.coordinates[45].height = 151;
		atlas.coordinates[46].left = 854;
		atlas.coordinates[46].top = 1147;
		atlas.coordinates[46].width = 139;
		atlas.coordinates[46].height = 139;
		atlas.coordinates[47].left = 1231;
		atlas.coordinates[47].top = 1152;
		atlas.coordinates[47].width = 134;
		atlas.coordinates[47].height = 134;
		atlas.coordinates[48].left = 607;
		atlas.coordinates[48].top = 1427;
		atlas.coordinates[48].width = 131;
		atlas.coordinates[48].height = 131;
		atlas.coordinates[49].left = 134;
		atlas.coordinates[49].top = 1428;
		atlas.coordinates[49].width = 131;
		atlas.coordinates[49].height = 131;
		atlas.coordinates[50].left = 1;
		atlas.coordinates[50].top = 1428;
		atlas.coordinates[50].width = 131;
		atlas.coordinates[50].height = 131;
		atlas.coordinates[51].left = 1148;
		atlas.coordinates[51].top = 498;
		atlas.coordinates[51].width = 192;
		atlas.coordinates[51].height = 192;
		atlas.coordinates[52].left = 1750;
		atlas.coordinates[52].top = 397;
		atlas.coordinates[52].width = 192;
		atlas.coordinates[52].height = 192;
		atlas.coordinates[53].left = 1540;
		atlas.coordinates[53].top = 417;
		atlas.coordinates[53].width = 192;
		atlas.coordinates[53].height = 192;
		atlas.coordinates[54].left = 1682;
		atlas.coordinates[54].top = 611;
		atlas.coordinates[54].width = 33;
		atlas.coordinates[54].height = 115;
		atlas.coordinates[55].left = 1106;
		atlas.coordinates[55].top = 500;
		atlas.coordinates[55].width = 33;
		atlas.coordinates[55].height = 115;
		atlas.coordinates[56].left = 661;
		atlas.coordinates[56].top = 701;
		atlas.coordinates[56].width = 33;
		atlas.coordinates[56].height = 115;
		atlas.coordinates[57].left = 1343;
		atlas.coordinates[57].top = 1422;
		atlas.coordinates[57].width = 132;
		atlas.coordinates[57].height = 132;
		atlas.coordinates[58].left = 807;
		atlas.coordinates[58].top = 1422;
		atlas.coordinates[58].width = 132;
		atlas.coordinates[58].height = 132;
		atlas.coordinates[59].left = 797;
		atlas.coordinates[59].top = 339;
		atlas.coordinates[59].width = 101;
		atlas.coordinates[59].height = 190;
		atlas.coordinates[60].left = 1342;
		atlas.coordinates[60].top = 498;
		atlas.coordinates[60].width = 101;
		atlas.coordinates[60].height = 190;
		atlas.coordinates[61].left = 1944;
		atlas.coordinates[61].top = 397;
		atlas.coordinates[61].width = 101;
		atlas.coordinates[61].height = 190;
		atlas.coordinates[62].left = 603;
		atlas.coordinates[62].top = 339;
		atlas.coordinates[62].width = 192;
		atlas.coordinates[62].height = 192;
		atlas.coordinates[63].left = 1075;
		atlas.coordinates[63].top = 1422;
		atlas.coordinates[63].width = 132;
		atlas.coordinates[63].height = 132;
		atlas.coordinates[64].left = 1209;
		atlas.coordinates[64].top = 1422;
		atlas.coordinates[64].width = 132;
		atlas.coordinates[64].height = 132;
		atlas.coordinates[65].left = 941;
		atlas.coordinates[65].top = 1422;
		atlas.coordinates[65].width = 132;
		atlas.coordinates[65].height = 132;
		atlas.coordinates[66].left = 1633;
		atlas.coordinates[66].top = 1421;
		atlas.coordinates[66].width = 132;
		atlas.coordinates[66].height = 132;
		atlas.coordinates[67].left = 1767;
		atlas.coordinates[67].top = 1421;
		atlas.coordinates[67].width = 132;
		atlas.coordinates[67].height = 132;
		atlas.coordinates[68].left = 269;
		atlas.coordinates[68].top = 1294;
		atlas.coordinates[68].width = 132;
		atlas.coordinates[68].height = 132;
		atlas.coordinates[69].left = 1;
		atlas.coordinates[69].top = 1294;
		atlas.coordinates[69].width = 132;
		atlas.coordinates[69].height = 132;
		atlas.coordinates[70].left = 135;
		atlas.coordinates[70].top = 1294;
		atlas.coordinates[70].width = 132;
		atlas.coordinates[70].height = 132;
		atlas.coordinates[71].left = 1901;
		atlas.coordinates[71].top = 1421;
		atlas.coordinates[71].width = 132;
		atlas.coordinates[71].height = 132;
		atlas.coordinates[72].left = 405;
		atlas.coordinates[72].top = 1159;
		atlas.coordinates[72].width = 148;
		atlas.coordinates[72].height = 132;
		atlas.coordinates[73].left = 555;
		atlas.coordinates[73].top = 1159;
		atlas.coordinates[73].width = 148;
		atlas.coordinates[73].height = 132;
		atlas.coordinates[74].left = 958;
		atlas.coordinates[74].top = 1686;
		atlas.coordinates[74].width = 109;
		atlas.coordinates[74].height = 109;
		atlas.coordinates[75].left = 1069;
		atlas.coordinates[75].top = 1686;
		atlas.coordinates[75].width = 109;
		atlas.coordinates[75].height = 109;
		atlas.coordinates[76].left = 1;
		atlas.coordinates[76].top = 1159;
		atlas.coordinates[76].width = 142;
		atlas.coordinates[76].height = 133;
		atlas.coordinates[77].left = 403;
		atlas.coordinates[77].top = 1427;
		atlas.coordinates[77].width = 100;
		atlas.coordinates[77].height = 132;
		atlas.coordinates[78].left = 1477;
		atlas.coordinates[78].top = 1422;
		atlas.coordinates[78].width = 100;
		atlas.coordinates[78].height = 132;
		atlas.coordinates[79].left = 1639;
		atlas.coordinates[79].top = 1287;
		atlas.coordinates[79].width = 132;
		atlas.coordinates[79].height = 132;
		atlas.coordinates[80].left = 505;
		atlas.coordinates[80].top = 1427;
		atlas.coordinates[80].width = 100;
		atlas.coordinates[80].height = 132;
		atlas.coordinates[81].left = 1773;
		atlas.coordinates[81].top = 1287;
		atlas.coordinates[81].width = 132;
		atlas.coordinates[81].height = 132;
		atlas.coordinates[82].left = 1907;
		atlas.coordinates[82].top = 1287;
		atlas.coordinates[82].width = 132;
		atlas.coordinates[82].height = 132;
		atlas.coordinates[83].left = 705;
		atlas.coordinates[83].top = 1159;
		atlas.coordinates[83].width = 132;
		atlas.coordinates[83].height = 132;
		atlas.coordinates[84].left = 839;
		atlas.coordinates[84].top = 1288;
		atlas.coordinates[84].width = 132;
		atlas.coordinates[84].height = 132;
		atlas.coordinates[85].left = 405;
		atlas.coordinates[85].top = 1293;
		atlas.coordinates[85].width = 132;
		atlas.coordinates[85].height = 132;
		atlas.coordinates[86].left = 1367;
		atlas.coordinates[86].top = 1152;
		atlas.coordinates[86].width = 134;
		atlas.coordinates[86].height = 134;
		atlas.coordinates[87].left = 1764;
		atlas.coordinates[87].top = 1685;
		atlas.coordinates[87].width = 110;
		atlas.coordinates[87].height = 110;
		atlas.coordinates[88].left = 1652;
		atlas.coordinates[88].top = 1685;
		atlas.coordinates[88].width = 110;
		atlas.coordinates[88].height = 110;
		atlas.coordinates[89].left = 734;
		atlas.coordinates[89].top = 1686;
		atlas.coordinates[89].width = 110;
		atlas.coordinates[89].height = 110;
		atlas.coordinates[90].left = 1876;
		atlas.coordinates[90].top = 1685;
		atlas.coordinates[90].width = 110;
		atlas.coordinates[90].height = 110;
		atlas.coordinates[91].left = 1503;
		atlas.coordinates[91].top = 1152;
		atlas.coordinates[91].width = 134;
		atlas.coordinates[91].height = 134;
		atlas.coordinates[92].left = 846;
		atlas.coordinates[92].top = 1686;
		atlas.coordinates[92].width = 110;
		atlas.coordinates[92].height = 110;
		atlas.coordinates[93].left = 900;
		atlas.coordinates[93].top = 500;
		atlas.coordinates[93].width = 186;
		atlas.coordinates[93].height = 186;
		atlas.coordinates[94].left = 1388;
		atlas.coordinates[94].top = 1686;
		atlas.coordinates[94].width = 101;
		atlas.coordinates[94].height = 96;
		atlas.coordinates[95].left = 583;
		atlas.coordinates[95].top = 1687;
		atlas.coordinates[95].width = 101;
		atlas.coordinates[95].height = 96;
		atlas.coordinates[96].left = 1285;
		atlas.coordinates[96].top = 1686;
		atlas.coordinates[96].width = 101;
		atlas.coordinates[96].height = 96;
		atlas.coordinates[97].left = 145;
		atlas.coordinates[97].top = 935;
		atlas.coordinates[97].width = 60;
		atlas.coordinates[97].height = 44;
		atlas.coordinates[98].left = 67;
		atlas.coordinates[98].top = 935;
		atlas.coordinates[98].width = 76;
		atlas.coordinates[98].height = 59;
		atlas.coordinates[99].left = 1;
		atlas.coordinates[99].top = 1561;
		atlas.coordinates[99].width = 125;
		atlas.coordinates[99].height = 125;
		atlas.coordinates[100].left = 607;
		atlas.coordinates[100].top = 1560;
		atlas.coordinates[100].width = 125;
		atlas.coordinates[100].height = 125;
		atlas.coordinates[101].left = 871;
		atlas.coordinates[101].top = 853;
		atlas.coordinates[101].width = 149;
		atlas.coordinates[101].height = 149;
		atlas.coordinates[102].left = 1725;
		atlas.coordinates[102].top = 1555;
		atlas.coordinates[102].width = 137;
		atlas.coordinates[102].height = 128;
		atlas.coordinates[103].left = 879;
		atlas.coordinates[103].top = 1556;
		atlas.coordinates[103].width = 137;
		atlas.coordinates[103].height = 128;
		atlas.coordinates[104].left = 1864;
		atlas.coordinates[104].top = 1555;
		atlas.coordinates[104].width = 137;
		atlas.coordinates[104].height = 128;
		atlas.coordinates[105].left = 740;
		atlas.coordinates[105].top = 1556;
		atlas.coordinates[105].width = 137;
		atlas.coordinates[105].height = 128;
		atlas.coordinates[106].left = 1930;
		atlas.coordinates[106].top = 923;
		atlas.coordinates[106].width = 106;
		atlas.coordinates[106].height = 68;
		atlas.coordinates[107].left = 1822;
		atlas.coordinates[107].top = 923;
		atlas.coordinates[107].width = 106;
		atlas.coordinates[107].height = 68;
		atlas.coordinates[108].left = 1529;
		atlas.coordinates[108].top = 931;
		atlas.coordinates[108].width = 106;
		atlas.coordinates[108].height = 68;
		atlas.coordinates[109].left = 661;
		atlas.coordinates[109].top = 864;
		atlas.coordinates[109].width = 132;
		atlas.coordinates[109].height = 147;
		atlas.coordinates[110].left = 1167;
		atlas.coordinates[110].top = 857;
		atlas.coordinates[110].width = 132;
		atlas.coordinates[110].height = 147;
		atlas.coordinates[111].left = 467;
		atlas.coordinates[111].top = 603;
		atlas.coordinates[111].width = 133;
		atlas.coordinates[111].height = 165;
		atlas.coordinates[112].left = 1900;
		atlas.coordinates[112].top = 591;
		atlas.coordinates[112].width = 133;
		atlas.coordinates[112].height = 165;
		atlas.coordinates[113].left = 1;
		atlas.coordinates[113].top = 603;
		atlas.coordinates[113].width = 164;
		atlas.coordinates[113].height = 165;
		atlas.coordinates[114].left = 1734;
		atlas.coordinates[114].top = 591;
		atlas.coordinates[114].width = 164;
		atlas.coordinates[114].height = 165;
		atlas.coordinates[115].left = 229;
		atlas.coordinates[115].top = 1679;
		atlas.coordinates[115].width = 116;
		atlas.coordinates[115].height = 116;
		atlas.coordinates[116].left = 465;
		atlas.coordinates[116].top = 1679;
		atlas.coordinates[116].width = 116;
		atlas.coordinates[116].height = 116;
		atlas.coordinates[117].left = 1113;
		atlas.coordinates[117].top = 1152;
		atlas.coordinates[117].width = 116;
		atlas.coordinates[117].height = 135;
		atlas.coordinates[118].left = 995;
		atlas.coordinates[118].top = 1151;
		atlas.coordinates[118].width = 116;
		atlas.coordinates[118].height = 135;
		atlas.coordinates[119].left = 1395;
		atlas.coordinates[119].top = 778;
		atlas.coordinates[119].width = 132;
		atlas.coordinates[119].height = 152;
		atlas.coordinates[120].left = 128;
		atlas.coordinates[120].top = 1683;
		atlas.coordinates[120].width = 84;
		atlas.coordinates[120].height = 84;
		atlas.coordinates[121].left = 124;
		atlas.coordinates[121].top = 1769;
		atlas.coordinates[121].width = 84;
		atlas.coordinates[121].height = 84;
		atlas.coordinates[122].left = 1;
		atlas.coordinates[122].top = 1688;
		atlas.coordinates[122].width = 121;
		atlas.coordinates[122].height = 84;
		atlas.coordinates[123].left = 1426;
		atlas.coordinates[123].top = 932;
		atlas.coordinates[123].width = 69;
		atlas.coordinates[123].height = 68;
		atlas.coordinates[124].left = 1355;
		atlas.coordinates[124].top = 932;
		atlas.coordinates[124].width = 69;
		atlas.coordinates[124].height = 68;
		atlas.coordinates[125].left = 1805;
		atlas.coordinates[125].top = 1152;
		atlas.coordinates[125].width = 164;
		atlas.coordinates[125].height = 133;
		atlas.coordinates[126].left = 1639;
		atlas.coordinates[126].top = 1152;
		atlas.coordinates[126].width = 164;
		atlas.coordinates[126].height = 133;
		atlas.coordinates[127].left = 1004;
		atlas.coordinates[127].top = 1008;
		atlas.coordinates[127].width = 148;
		atlas.coordinates[127].height = 141;
		atlas.coordinates[128].left = 854;
		atlas.coordinates[128].top = 1004;
		atlas.coordinates[128].width = 148;
		atlas.coordinates[128].height = 141;
		atlas.coordinates[129].left = 145;
		atlas.coordinates[129].top = 1159;
		atlas.coordinates[129].width = 128;
		atlas.coordinates[129].height = 133;
		atlas.coordinates[130].left = 275;
		atlas.coordinates[130].top = 1159;
		atlas.coordinates[130].width = 128;
		atlas.coordinates[130].height = 133;
		atlas.coordinates[131].left = 1022;
		atlas.coordinates[131].top = 857;
		atlas.coordinates[131].width = 143;
		atlas.coordinates[131].height = 149;
		atlas.coordinates[132].left = 229;
		atlas.coordinates[132].top = 1561;
		atlas.coordinates[132].width = 116;
		atlas.coordinates[132].height = 116;
		atlas.coordinates[133].left = 347;
		atlas.coordinates[133].top = 1679;
		atlas.coordinates[133].width = 116;
		atlas.coordinates[133].height = 116;
		atlas.coordinates[134].left = 347;
		atlas.coordinates[134].top = 1561;
		atlas.coordinates[134].width = 116;
		atlas.coordinates[134].height = 116;
		atlas.coordinates[135].left = 1682;
		atlas.coordinates[135].top = 923;
		atlas.coordinates[135].width = 68;
		atlas.coordinates[135].height = 77;
		atlas.coordinates[136].left = 1752;
		atlas.coordinates[136].top = 923;
		atlas.coordinates[136].width = 68;
		atlas.coordinates[136].height = 77;
		atlas.coordinates[137].left = 603;
		atlas.coordinates[137].top = 533;
		atlas.coordinates[137].width = 101;
		atlas.coordinates[137].height = 166;
		atlas.coordinates[138].left = 797;
		atlas.coordinates[138].top = 531;
		atlas.coordinates[138].width = 101;
		atlas.coordinates[138].height = 166;
		atlas.coordinates[139].left = 1445;
		atlas.coordinates[139].top = 498;
		atlas.coordinates[139].width = 52;
		atlas.coordinates[139].height = 100;
		atlas.coordinates[140].left = 795;
		atlas.coordinates[140].top = 864;
		atlas.coordinates[140].width = 52;
		atlas.coordinates[140].height = 100;
		atlas.coordinates[141].left = 1301;
		atlas.coordinates[141].top = 857;
		atlas.coordinates[141].width = 52;
		atlas.coordinates[141].height = 100;
		atlas.coordinates[142].left = 1595;
		atlas.coordinates[142].top = 611;
		atlas.coordinates[142].width = 85;
		atlas.coordinates[142].height = 164;
		atlas.coordinates[143].left = 706;
		atlas.coordinates[143].top = 533;
		atlas.coordinates[143].width = 85;
		atlas.coordinates[143].height = 164;
		atlas.coordinates[144].left = 167;
		atlas.coordinates[144].top = 603;
		atlas.coordinates[144].width = 148;
		atlas.coordinates[144].height = 165;
		atlas.coordinates[145].left = 1445;
		atlas.coordinates[145].top = 611;
		atlas.coordinates[145].width = 148;
		atlas.coordinates[145].height = 165;
		atlas.coordinates[146].left = 317;
		atlas.coordinates[146].top = 603;
		atlas.coordinates[146].width = 148;
		atlas.coordinates[146].height = 165;
		atlas.coordinates[147].left = 465;
		atlas.coordinates[147].top = 1561;
		atlas.coordinates[147].width = 116;
		atlas.coordinates[147].height = 116;
		atlas.coordinates[148].left = 1;
		atlas.coordinates[148].top = 1013;
		atlas.coordinates[148].width = 851;
		atlas.coordinates[148].height = 144;
		atlas.coordinates[149].left = 1167;
		atlas.coordinates[149].top = 1006;
		atlas.coordinates[149].width = 851;
		atlas.coordinates[149].height = 144;
		atlas.coordinates[150].left = 603;
		atlas.coordinates[150].top = 1;
		atlas.coordinates[150].width = 345;
		atlas.coordinates[150].height = 336;
		atlas.coordinates[151].left = 1552;
		atlas.coordinates[151].top = 1;
		atlas.coordinates[151].width = 225;
		atlas.coordinates[151].height = 216;
		// Index 152 is the last slot the 153-element array allows.
		atlas.coordinates[152].left = 1088;
		atlas.coordinates[152].top = 630;
		atlas.coordinates[152].width = 52;
		atlas.coordinates[152].height = 60;

	}






	/// <summary>
	/// Copies four render-layer scripts from the game manager into fields, indexing the shared
	/// table by casting each RenderLayers value to int. Draw reads these fields on every frame, so
	/// this has to run before the first Draw and again if the manager's table is replaced.
	/// </summary>
	public void InitDrawing(){


		url_base = game_manager.render_layer_script[(int)RenderLayers.BASE];
		url_add = game_manager.render_layer_script[(int)RenderLayers.ADD];
		url_base2 = game_manager.render_layer_script[(int)RenderLayers.BASE2];
		url_overlay = game_manager.render_layer_script[(int)RenderLayers.OVERLAY];

	}



	/// <summary>
	/// Renders one frame as four StartDrawing/EndDrawing passes in a fixed order: base layer,
	/// additive layer, base2 layer, overlay layer. Within the base pass, draw calls are issued back
	/// to front: background, room frames, tiles, glows, blocks, rear particles, items, enemies,
	/// player, projectiles, then front particles. Moving a call to an earlier or later point in
	/// this list changes which things it is drawn before or after.
	/// </summary>
	public void Draw(){


		// Every draw call below up to the first EndDrawing goes to the base layer; each pass has
		// to be ended before the next StartDrawing opens another one.
		StartDrawing( url_base );
		
		// Makes the first atlas the current one for this frame; nothing later in this method
		// changes it, so the later passes also start with atlas[0].
		cur_atlas = atlas[0];

		



		// The background grid is only drawn while the fade is positive; a value of zero or below
		// skips it entirely.
		if( main_bg_fade > 0 ){
			DrawGrid( main_bg_fade );
		}




		// Color is a value type, so this takes a copy and the shared C_shadow_room is left
		// unchanged; its alpha is scaled rather than replaced, e.g. an alpha of 0.5 with
		// room_glow_fade at 0.4 gives 0.2.
		Color c = C_shadow_room;
		c.a = room_glow_fade * c.a;
		// The shadow frame is issued before the wall frame and the room tiles, so those are drawn
		// after it.
		DrawFrameEmptyCenter( Vector2.zero, TILE_SZH, TILE_SZH, 500, 300, c, 15 );




		// Unlike the shadow frame above, this alpha is replaced outright by room_glow_fade, so the
		// colour's own alpha is ignored here.
		c = C_wall1;
		c.a = room_glow_fade;
		// Uses the same position, sizes and last argument as the frame DrawGrid draws at the end
		// of the background, but in the C_wall1 colour and faded by room_glow_fade.
		DrawFrameEmptyCenter( Vector2.zero, 9f, 9f, 490, 290, c, 7 );
	


		// Draws the current room's tiles with no offset, centred on the same origin as the two
		// frames above.
		DrawRoomTiles( cur_map.cur_room, Vector2.zero );

		// Glows are issued before blocks, items and characters, so those are drawn after their own
		// glow.
		DrawEnemyGlows();
		DrawPlayerGlow();

		DrawBlocks();
		// Back particles go after blocks but before items and characters; the front particle call
		// further down is issued after every entity and projectile, so effects can be drawn either
		// behind or in front.
		DrawParticlesBack();

		DrawItems();
		DrawEnemies();
		DrawPlayer();

		// Projectiles are issued after all characters, so they are drawn after the player and
		// enemies; player projectiles are issued before enemy ones.
		DrawPlayerProj();
		DrawEnemyProj();


		// Last call in the base pass, after everything else on this layer.
		DrawParticlesFront();

	
		// Closes the base pass before the additive layer is opened.
		EndDrawing();
		
		// Additive particles get their own layer and pass, separate from the front and back
		// particles issued on the base layer.
		StartDrawing( url_add );	
		DrawParticlesAdd();
		EndDrawing();


		StartDrawing( url_base2 );
		
		EndDrawing();
	

		// The overlay pass is opened and closed on every frame, even when the UI is hidden and
		// nothing is drawn inside it.
		StartDrawing( url_overlay );
		

		// With hide_ui set, both the top UI and DrawCC are skipped; the scene passes above are
		// unaffected.
		if( !hide_ui ){

			DrawUITop();
			DrawCC();
			
		}

		
		EndDrawing();

	}





	/// <summary>
	/// Paints a 25 by 15 grid of floor quads centred on the origin, overlays wall-coloured quads on
	/// cells whose menu_bg_fade entry is above 0.001, then draws a wall frame, with every alpha
	/// scaled by fade. Brightness and wall colour are picked again with UnityEngine.Random on every
	/// call, so the grid flickers from frame to frame.
	/// </summary>
	public void DrawGrid( float fade ){
	
	
		Vector2 p = Vector2.zero;
	
		Color c = C_floor1;
	
		// Rows run from j = 0 to 14; p.y = -(7 - j) * TILE_SZ puts row 0 at -7 tiles, row 7 at 0
		// and row 14 at +7, so the middle row sits on the origin.
		for( int j = 0; j<15; j++ ){
			p.y = -(7-j)*TILE_SZ;
	
			for( int i=0;i<25;i++ ){
				// Columns run from i = 0 to 24; p.x = -(12 - i) * TILE_SZ spans -12 to +12 tiles,
				// so cell (12, 7) lands exactly on the origin.
				p.x = -(12-i)*TILE_SZ;
				// The floor quad uses C_floor1 directly, with alpha between 0.7 and 1 times fade,
				// drawn again with a new random value for every cell on every call.
				DrawQuadUI( p, TILE_SZB, TILE_SZB, C_floor1, UnityEngine.Random.Range( 0.7f, 1f )*fade, 6 );
				
				// Row-major index into menu_bg_fade, e.g. i = 3, j = 2 gives 2 * 25 + 3 = 53; the
				// last cell gives 14 * 25 + 24 = 374, so the array needs at least 375 entries.
				int ind = j*25+i;
				// Cells at or below 0.001 get no wall quad, so near-zero values stop adding draw
				// calls.
				if( menu_bg_fade[ind] > 0.001f ){
					// A fresh random blend between C_wall1 and C_wall3 is chosen per cell on every
					// call, so the wall colour shifts between frames.
					Color c2 = Color.Lerp( C_wall1, C_wall3, UnityEngine.Random.Range( 0f, 1f ) );
					// Alpha multiplies three factors, e.g. a random 0.8, fade 0.5 and a cell value
					// of 0.5 give 0.2; it is drawn over the floor quad at the same position and
					// size, with a last argument of 10 instead of 6.
					DrawQuadUI( p, TILE_SZB, TILE_SZB, c2, UnityEngine.Random.Range( 0.7f, 1f )*fade * menu_bg_fade[ind], 10 );
				}
				
			}
		}
	

	
		// Reuses c for the frame colour: C_wall2 with its alpha replaced by fade, so the frame
		// fades in and out together with the grid.
		c = C_wall2;
		c.a = fade;
		DrawFrameEmptyCenter( Vector2.zero, 9f, 9f, 490f, 290f, c, 7 );
	
	
	}





}


}
