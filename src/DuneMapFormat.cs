/*
 * Fixed lookup table from single-byte map item codes to readable names, filled once in the
 * constructor; GetMapItem is the only read path.
 */
using UnityEngine;
using System.Collections.Generic;
public class DuneMapFormat
{
	//<Byte, String>
	Dictionary<byte, string> mapItems;
	public DuneMapFormat()
	{
		// Entries are grouped by name, not sorted by key, so codes within one family are
		// scattered: Desert names use 80-99, 101, 102, 127, 144-159, 168, 172, 176, 208 and 209.
		mapItems = new Dictionary<byte, string>();
		// Dictionary.Add throws ArgumentException on a repeated key, so adding a code that is
		// already listed makes construction fail rather than overwrite the earlier name.
		mapItems.Add(25,	"Blue-pink cover");
		mapItems.Add(23,	"Blue cover");
		mapItems.Add(126,	"Concrete");
		mapItems.Add(80,	"Desert 1" );
		mapItems.Add(81,	"Desert 2");
		mapItems.Add(82,	"Desert 3");
		mapItems.Add(83,	"Desert 4");
		mapItems.Add(84,	"Desert 5");
		mapItems.Add(85,	"Desert 6");
		mapItems.Add(86,	"Desert 7");
		mapItems.Add(87,	"Desert 8");
		mapItems.Add(88,	"Desert 9");
		mapItems.Add(89,	"Desert 10");
		mapItems.Add(90,	"Desert 11");
		mapItems.Add(91,	"Desert 12");
		mapItems.Add(92,	"Desert 13");
		mapItems.Add(93,	"Desert 14");
		mapItems.Add(94,	"Desert 15");
		mapItems.Add(95,	"Desert 16");
		mapItems.Add(96,	"Desert 17");
		mapItems.Add(97,	"Desert 18");
		mapItems.Add(98,	"Desert 19");
		mapItems.Add(99,	"Desert 20");
		// Code 100 belongs to Plato hill 1, which is why the Desert numbering skips from 99
		// straight to 101.
		mapItems.Add(101,	"Desert 21");
		mapItems.Add(102,	"Desert 22");
		mapItems.Add(127,	"Desert 23");
		mapItems.Add(144,	"Desert 24");
		mapItems.Add(145,	"Desert 25");
		mapItems.Add(146,	"Desert 26");
		mapItems.Add(147,	"Desert 27");
		mapItems.Add(148,	"Desert 28");
		mapItems.Add(149,	"Desert 29");
		mapItems.Add(150,	"Desert 30");
		mapItems.Add(151,	"Desert 31");
		mapItems.Add(152,	"Desert 32");
		mapItems.Add(153,	"Desert 33");
		mapItems.Add(154,	"Desert 34");
		mapItems.Add(155,	"Desert 35");
		mapItems.Add(156,	"Desert 36");
		mapItems.Add(157,	"Desert 37");
		mapItems.Add(158,	"Desert 38");
		mapItems.Add(159,	"Desert 39");
		mapItems.Add(168,	"Desert 40");
		mapItems.Add(172,	"Desert 41");
		mapItems.Add(176,	"Desert 42");
		mapItems.Add(208,	"Desert 43");
		mapItems.Add(209,	"Desert 44");
		// Desert to plato 1-4 take 60-63 and the rest continue at 128-142, leaving 64-74 to the
		// Spice and Turel rocket entries.
		mapItems.Add(60,	"Desert to plato 1");
		mapItems.Add(61,	"Desert to plato 2");
		mapItems.Add(62,	"Desert to plato 3");
		mapItems.Add(63,	"Desert to plato 4");
		mapItems.Add(128,	"Desert to plato 5");
		mapItems.Add(129,	"Desert to plato 6");
		mapItems.Add(130,	"Desert to plato 7");
		mapItems.Add(131,	"Desert to plato 8");
		mapItems.Add(132,	"Desert to plato 9");
		mapItems.Add(133,	"Desert to plato 10");
		mapItems.Add(134,	"Desert to plato 11");
		mapItems.Add(135,	"Desert to plato 12");
		mapItems.Add(136,	"Desert to plato 13");
		mapItems.Add(137,	"Desert to plato 14");
		mapItems.Add(138,	"Desert to plato 15");
		mapItems.Add(139,	"Desert to plato 16");
		mapItems.Add(140,	"Desert to plato 17");
		mapItems.Add(141,	"Desert to plato 18");
		mapItems.Add(142,	"Desert to plato 19");
		// Fire holes occupy the contiguous run 1-12; code 0 has no entry.
		mapItems.Add(1,		"Fire holes 1");
		mapItems.Add(2,		"Fire holes 2");
		mapItems.Add(3,		"Fire holes 3");
		mapItems.Add(4,		"Fire holes 4");
		mapItems.Add(5,		"Fire holes 5");
		mapItems.Add(6,		"Fire holes 6");
		mapItems.Add(7,		"Fire holes 7");
		mapItems.Add(8,		"Fire holes 8");
		mapItems.Add(9,		"Fire holes 9");
		mapItems.Add(10,	"Fire holes 10");
		mapItems.Add(11,	"Fire holes 11");
		mapItems.Add(12,	"Fire holes 12");
		mapItems.Add(24,	"Green cover");
		mapItems.Add(26,	"Pink cover");
		mapItems.Add(124,	"Plato 1");
		mapItems.Add(143,	"Plato 2");
		// Plato hill 2-15 interleave with Desert at 168, 172 and 176, so a neighbouring code is no
		// reliable guide to an item's family.
		mapItems.Add(100,	"Plato hill 1");
		mapItems.Add(160,	"Plato hill 2");
		mapItems.Add(161,	"Plato hill 3");
		mapItems.Add(162,	"Plato hill 4");
		mapItems.Add(163,	"Plato hill 5");
		mapItems.Add(164,	"Plato hill 6");
		mapItems.Add(165,	"Plato hill 7");
		mapItems.Add(166,	"Plato hill 8");
		mapItems.Add(167,	"Plato hill 9");
		mapItems.Add(169,	"Plato hill 10");
		mapItems.Add(170,	"Plato hill 11");
		mapItems.Add(171,	"Plato hill 12");
		mapItems.Add(173,	"Plato hill 13");
		mapItems.Add(174,	"Plato hill 14");
		mapItems.Add(175,	"Plato hill 15");
		// Red cover (22) sits next to Red covers 1 and 2 (20, 21); the cover codes together span
		// 20-26.
		mapItems.Add(22,	"Red cover");
		mapItems.Add(20,	"Red covers 1");
		mapItems.Add(21,	"Red covers 2");
		mapItems.Add(207,	"Spice high");
		mapItems.Add(64,	"Spice low 1");
		mapItems.Add(65,	"Spice low 2");
		mapItems.Add(66,	"Spice low 3");
		mapItems.Add(67,	"Spice low 4");
		mapItems.Add(177,	"Spice low 5");
		mapItems.Add(178,	"Spice low 6");
		mapItems.Add(179,	"Spice low 7");
		mapItems.Add(180,	"Spice low 8");
		mapItems.Add(181,	"Spice low 9");
		mapItems.Add(182,	"Spice low 10");
		mapItems.Add(183,	"Spice low 11");
		mapItems.Add(184,	"Spice low 12");
		mapItems.Add(185,	"Spice low 13");
		mapItems.Add(186,	"Spice low 14");
		mapItems.Add(187,	"Spice low 15");
		mapItems.Add(188,	"Spice low 16");
		mapItems.Add(189,	"Spice low 17");
		mapItems.Add(190,	"Spice low 18");
		mapItems.Add(191,	"Spice low 19");
		mapItems.Add(192,	"Spice low 20");
		mapItems.Add(68,	"Spice low to high 1");
		mapItems.Add(69,	"Spice low to high 2");
		mapItems.Add(70,	"Spice low to high 3");
		mapItems.Add(71,	"Spice low to high 4");
		mapItems.Add(193,	"Spice low to high 5");
		mapItems.Add(194,	"Spice low to high 6");
		mapItems.Add(195,	"Spice low to high 7");
		mapItems.Add(196,	"Spice low to high 8");
		mapItems.Add(197,	"Spice low to high 9");
		mapItems.Add(198,	"Spice low to high 10");
		mapItems.Add(199,	"Spice low to high 11");
		mapItems.Add(200,	"Spice low to high 12");
		mapItems.Add(201,	"Spice low to high 13");
		mapItems.Add(202,	"Spice low to high 14");
		mapItems.Add(203,	"Spice low to high 15");
		mapItems.Add(204,	"Spice low to high 16");
		mapItems.Add(205,	"Spice low to high 17");
		mapItems.Add(206,	"Spice low to high 18");
		mapItems.Add(33,	"Trash on plato 1");
		mapItems.Add(125,	"Trash on plato 2");
		// The eight plain Turel fire directions use the contiguous run 46-53, while the rocket
		// variants split across 54-59 and 72-74, with two separate up entries.
		mapItems.Add(50,	"Turel fire down");
		mapItems.Add(51,	"Turel fire down left");
		mapItems.Add(49,	"Turel fire down right");
		mapItems.Add(52,	"Turel fire left");
		mapItems.Add(48,	"Turel fire right");
		mapItems.Add(46,	"Turel fire up");
		mapItems.Add(53,	"Turel fire up left");
		mapItems.Add(47,	"Turel fire up right");
		mapItems.Add(59,	"Turel rocket fire down");
		mapItems.Add(72,	"Turel rocket fire down left");
		mapItems.Add(58,	"Turel rocket fire down right");
		mapItems.Add(73,	"Turel rocket fire left");
		mapItems.Add(57,	"Turel rocket fire right");
		mapItems.Add(54,	"Turel rocket fire up 1");
		mapItems.Add(55,	"Turel rocket fire up 2");
		mapItems.Add(74,	"Turel rocket fire up left");
		mapItems.Add(56,	"Turel rocket fire up right");
		// Wall pieces fill 34-45 with one code per shape, covering corners, junctions, straights,
		// a cross and a single point.
		mapItems.Add(45,	"Wall cross");
		mapItems.Add(44,	"Wall horizontal - down vertical");
		mapItems.Add(41,	"Wall horizontal - up vertical");
		mapItems.Add(35,	"Wall horizontal");
		mapItems.Add(36,	"Wall lower left corner");
		mapItems.Add(40,	"Wall lower right corner");
		mapItems.Add(34,	"Wall point");
		mapItems.Add(38,	"Wall uper left corner");
		mapItems.Add(42,	"Wall uper right corner");
		mapItems.Add(43,	"Wall vertical - left horizontal");
		mapItems.Add(39,	"Wall vertical - right horizontal");
		mapItems.Add(37,	"Wall vertical");
	}
	
	/// <summary>
	/// Uses the dictionary indexer, so a code with no entry, such as 0, 13-19, 27-32, 75-79,
	/// 103-123 or 210-255, throws KeyNotFoundException instead of returning null.
	/// </summary>
	public string GetMapItem(byte key)
	{
		return mapItems[key];
	}
}
