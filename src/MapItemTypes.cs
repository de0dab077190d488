/*
 * Translates one-byte map tile codes into ground categories and answers, per category, whether it
 * counts as desert and whether general units, the worm or soldiers may cross it. All five tables
 * are filled once in the constructor and only read afterwards, so a caller first maps a code with
 * GetGroundType and then passes the resulting category to one of the query methods. Lookups use
 * the dictionary indexer, so a code or category that was never added throws KeyNotFoundException
 * instead of falling back to a default; only IsGroundTypeDesert answers false for unknown input.
 */
using System.Collections.Generic;
using static World;

public class MapItemTypes
{
	/// <summary>
	/// Keys are tile codes; many codes share one category, and codes absent from the table, such as
	/// 0 or 13, have no ground type at all.
	/// </summary>
	private Dictionary<byte, GroundItemEnum> items;	// all possible ground types
	/// <summary>
	/// Only key presence matters: every value is true and IsGroundTypeDesert checks ContainsKey, so
	/// removing a category from here is what stops it counting as desert.
	/// </summary>
	private Dictionary<GroundItemEnum, bool> desertItems;// ground items which worm live
	/// <summary>
	/// Each of the three passability tables lists the same ten categories with its own true or
	/// false, so a new category must be added to all three or lookups for it will throw.
	/// </summary>
	private Dictionary<GroundItemEnum, bool> passable;
	private Dictionary<GroundItemEnum, bool> passableForWorm;
	private Dictionary<GroundItemEnum, bool> passableForSoldiers;

	public MapItemTypes()
	{
		// Dictionary.Add throws ArgumentException on a repeated key, so adding a code that is
		// already listed under another heading makes construction fail; search the whole list
		// before adding one.
		items = new Dictionary<byte, GroundItemEnum>();
		// rocks
		items.Add(25, GroundItemEnum.Rock);
		items.Add(23, GroundItemEnum.Rock);
		items.Add(126, GroundItemEnum.Rock);

		// desert
		items.Add(80, GroundItemEnum.Desert);
		items.Add(81, GroundItemEnum.Desert);
		items.Add(82, GroundItemEnum.Dune);
		items.Add(83, GroundItemEnum.Dune);
		items.Add(84, GroundItemEnum.Desert);
		items.Add(85, GroundItemEnum.Dune);
		items.Add(86, GroundItemEnum.Dune);
		items.Add(87, GroundItemEnum.Dune);
		items.Add(88, GroundItemEnum.Desert);
		items.Add(89, GroundItemEnum.Desert);
		items.Add(90, GroundItemEnum.Desert);
		items.Add(91, GroundItemEnum.Dune);
		items.Add(92, GroundItemEnum.Dune);
		items.Add(93, GroundItemEnum.Dune);
		items.Add(94, GroundItemEnum.Dune);
		items.Add(95, GroundItemEnum.Dune);
		items.Add(96, GroundItemEnum.Desert);
		items.Add(97, GroundItemEnum.Dune);
		items.Add(98, GroundItemEnum.Dune);
		items.Add(99, GroundItemEnum.Desert);
		items.Add(101, GroundItemEnum.Desert);
		items.Add(102, GroundItemEnum.Dune);
		items.Add(127, GroundItemEnum.Desert);
		items.Add(144, GroundItemEnum.Desert);
		items.Add(145, GroundItemEnum.Desert);
		items.Add(146, GroundItemEnum.Dune);
		items.Add(147, GroundItemEnum.Desert);
		items.Add(148, GroundItemEnum.Desert);
		items.Add(149, GroundItemEnum.Desert);
		items.Add(150, GroundItemEnum.Dune);
		items.Add(151, GroundItemEnum.Desert);
		items.Add(152, GroundItemEnum.Desert);
		items.Add(153, GroundItemEnum.Desert);
		items.Add(154, GroundItemEnum.Dune);
		items.Add(155, GroundItemEnum.Desert);
		items.Add(156, GroundItemEnum.Desert);
		items.Add(157, GroundItemEnum.Desert);
		items.Add(158, GroundItemEnum.Dune);
		items.Add(159, GroundItemEnum.Dune);
		items.Add(168, GroundItemEnum.Desert);
		items.Add(172, GroundItemEnum.Dune);
		items.Add(176, GroundItemEnum.Desert);
		items.Add(208, GroundItemEnum.Desert);
		items.Add(209, GroundItemEnum.Desert);

		// This block mixes desert and rock codes: 131, 133-135 and 137-142 map to Rock while
		// 128-130, 132 and 136 map to Desert, so a code's heading does not decide its category.
		items.Add(60, GroundItemEnum.Desert);
		items.Add(61, GroundItemEnum.Desert);
		items.Add(62, GroundItemEnum.Desert);
		items.Add(63, GroundItemEnum.Desert);
		items.Add(128, GroundItemEnum.Desert);
		items.Add(129, GroundItemEnum.Desert);
		items.Add(130, GroundItemEnum.Desert);
		items.Add(131, GroundItemEnum.Rock);
		items.Add(132, GroundItemEnum.Desert);
		items.Add(133, GroundItemEnum.Rock);
		items.Add(134, GroundItemEnum.Rock);
		items.Add(135, GroundItemEnum.Rock);
		items.Add(136, GroundItemEnum.Desert);
		items.Add(137, GroundItemEnum.Rock);
		items.Add(138, GroundItemEnum.Rock);
		items.Add(139, GroundItemEnum.Rock);
		items.Add(140, GroundItemEnum.Rock);
		items.Add(141, GroundItemEnum.Rock);
		items.Add(142, GroundItemEnum.Rock);

		// brigs
		items.Add(1, GroundItemEnum.None);
		items.Add(2, GroundItemEnum.None);
		items.Add(3, GroundItemEnum.None);
		items.Add(4, GroundItemEnum.None);
		items.Add(5, GroundItemEnum.None);
		items.Add(6, GroundItemEnum.None);
		items.Add(7, GroundItemEnum.None);
		items.Add(8, GroundItemEnum.None);
		items.Add(9, GroundItemEnum.None);
		items.Add(10, GroundItemEnum.None);
		items.Add(11, GroundItemEnum.None);
		items.Add(12, GroundItemEnum.None);

		items.Add(24, GroundItemEnum.Rock);
		items.Add(26, GroundItemEnum.Rock);
		items.Add(124, GroundItemEnum.Rock);
		items.Add(143, GroundItemEnum.Rock);
		// HillUp, HillTop and HillDown are blocked for general units and the worm but open to
		// soldiers, while the Rock codes mixed in here stay passable for everyone except the worm.
		items.Add(100, GroundItemEnum.HillUp);
		items.Add(160, GroundItemEnum.Rock);
		items.Add(161, GroundItemEnum.HillUp);
		items.Add(162, GroundItemEnum.HillUp);
		items.Add(163, GroundItemEnum.HillTop);
		items.Add(164, GroundItemEnum.HillUp);
		items.Add(165, GroundItemEnum.HillUp);
		items.Add(166, GroundItemEnum.HillUp);
		items.Add(167, GroundItemEnum.Rock);
		items.Add(169, GroundItemEnum.HillUp);
		items.Add(170, GroundItemEnum.HillUp);
		items.Add(171, GroundItemEnum.HillTop);
		items.Add(173, GroundItemEnum.HillUp);
		items.Add(174, GroundItemEnum.HillDown);
		items.Add(175, GroundItemEnum.HillDown);

		items.Add(22, GroundItemEnum.Rock);
		items.Add(20, GroundItemEnum.Rock);
		items.Add(21, GroundItemEnum.Rock);

		// spice filed
		items.Add(207, GroundItemEnum.Spice);
		items.Add(64, GroundItemEnum.Spice);
		items.Add(65, GroundItemEnum.Spice);
		items.Add(66, GroundItemEnum.Spice);
		items.Add(67, GroundItemEnum.Spice);
		items.Add(177, GroundItemEnum.Spice);
		items.Add(178, GroundItemEnum.Spice);
		items.Add(179, GroundItemEnum.Spice);
		items.Add(180, GroundItemEnum.Spice);
		items.Add(181, GroundItemEnum.Spice);
		items.Add(182, GroundItemEnum.Spice);
		items.Add(183, GroundItemEnum.Spice);
		items.Add(184, GroundItemEnum.Spice);
		items.Add(185, GroundItemEnum.Spice);
		items.Add(186, GroundItemEnum.Spice);
		items.Add(187, GroundItemEnum.Spice);
		items.Add(188, GroundItemEnum.Spice);
		items.Add(189, GroundItemEnum.Spice);
		items.Add(190, GroundItemEnum.Spice);
		items.Add(191, GroundItemEnum.Spice);
		items.Add(192, GroundItemEnum.Spice);
		items.Add(68, GroundItemEnum.Spice);
		items.Add(69, GroundItemEnum.Spice);
		items.Add(70, GroundItemEnum.Spice);
		items.Add(71, GroundItemEnum.Spice);
		items.Add(193, GroundItemEnum.Spice);
		items.Add(194, GroundItemEnum.Spice);
		items.Add(195, GroundItemEnum.Spice);
		items.Add(196, GroundItemEnum.Spice);
		items.Add(197, GroundItemEnum.Spice);
		items.Add(198, GroundItemEnum.Spice);
		items.Add(199, GroundItemEnum.Spice);
		items.Add(200, GroundItemEnum.Spice);
		items.Add(201, GroundItemEnum.Spice);
		items.Add(202, GroundItemEnum.Spice);
		items.Add(203, GroundItemEnum.Spice);
		items.Add(204, GroundItemEnum.Spice);
		items.Add(205, GroundItemEnum.Spice);
		items.Add(206, GroundItemEnum.Spice);

		items.Add(33, GroundItemEnum.Rock);
		items.Add(125, GroundItemEnum.Rock);

		// buildings
		items.Add(50, GroundItemEnum.Building);
		items.Add(51, GroundItemEnum.Building);
		items.Add(49, GroundItemEnum.Building);
		items.Add(52, GroundItemEnum.Building);
		items.Add(48, GroundItemEnum.Building);
		items.Add(46, GroundItemEnum.Building);
		items.Add(53, GroundItemEnum.Building);
		items.Add(47, GroundItemEnum.Building);
		items.Add(59, GroundItemEnum.Building);
		items.Add(72, GroundItemEnum.Building);
		items.Add(58, GroundItemEnum.Building);
		items.Add(73, GroundItemEnum.Building);
		items.Add(57, GroundItemEnum.Building);
		items.Add(54, GroundItemEnum.Building);
		items.Add(55, GroundItemEnum.Building);
		items.Add(74, GroundItemEnum.Building);
		items.Add(56, GroundItemEnum.Building);
		items.Add(45, GroundItemEnum.Building);
		items.Add(44, GroundItemEnum.Building);
		items.Add(41, GroundItemEnum.Building);

		items.Add(35, GroundItemEnum.Building);
		items.Add(36, GroundItemEnum.Building);
		items.Add(40, GroundItemEnum.Building);
		items.Add(34, GroundItemEnum.Building);
		items.Add(38, GroundItemEnum.Building);
		items.Add(42, GroundItemEnum.Building);
		items.Add(43, GroundItemEnum.Building);
		items.Add(39, GroundItemEnum.Building);
		items.Add(37, GroundItemEnum.Building);

		desertItems = new Dictionary<GroundItemEnum, bool>();
		desertItems.Add(GroundItemEnum.Desert, true);
		desertItems.Add(GroundItemEnum.Dune, true);
		desertItems.Add(GroundItemEnum.Spice, true);
		desertItems.Add(GroundItemEnum.None, true);

		// General movement is blocked by hills, buildings and units; it differs from the soldier
		// table only in the three hill categories.
		passable = new Dictionary<GroundItemEnum, bool>();
		passable.Add(GroundItemEnum.None, true);
		passable.Add(GroundItemEnum.Rock, true);
		passable.Add(GroundItemEnum.Desert, true);
		passable.Add(GroundItemEnum.Dune, true);
		passable.Add(GroundItemEnum.HillUp, false);
		passable.Add(GroundItemEnum.HillDown, false);
		passable.Add(GroundItemEnum.HillTop, false);
		passable.Add(GroundItemEnum.Spice, true);
		passable.Add(GroundItemEnum.Building, false);
		passable.Add(GroundItemEnum.Unit, false);

		// The worm cannot cross Rock but can cross Unit, the reverse of the other tables, e.g.
		// Unit returns true here and false from IsPassable.
		passableForWorm = new Dictionary<GroundItemEnum, bool>();
		passableForWorm.Add(GroundItemEnum.None, true);
		passableForWorm.Add(GroundItemEnum.Rock, false);
		passableForWorm.Add(GroundItemEnum.Desert, true);
		passableForWorm.Add(GroundItemEnum.Dune, true);
		passableForWorm.Add(GroundItemEnum.HillUp, false);
		passableForWorm.Add(GroundItemEnum.HillDown, false);
		passableForWorm.Add(GroundItemEnum.HillTop, false);
		passableForWorm.Add(GroundItemEnum.Spice, true);
		passableForWorm.Add(GroundItemEnum.Building, false);
		passableForWorm.Add(GroundItemEnum.Unit, true);

		passableForSoldiers = new Dictionary<GroundItemEnum, bool>();
		passableForSoldiers.Add(GroundItemEnum.None, true);
		passableForSoldiers.Add(GroundItemEnum.Rock, true);
		passableForSoldiers.Add(GroundItemEnum.Desert, true);
		passableForSoldiers.Add(GroundItemEnum.Dune, true);
		passableForSoldiers.Add(GroundItemEnum.HillUp, true);
		passableForSoldiers.Add(GroundItemEnum.HillDown, true);
		passableForSoldiers.Add(GroundItemEnum.HillTop, true);
		passableForSoldiers.Add(GroundItemEnum.Spice, true);
		passableForSoldiers.Add(GroundItemEnum.Building, false);
		passableForSoldiers.Add(GroundItemEnum.Unit, false);
	}

	public GroundItemEnum GetGroundType(byte key)
	{
		// Throws KeyNotFoundException for a code not listed in the constructor; callers that may
		// read unknown codes need their own check.
		return items[key];
	}

	public bool IsGroundTypeDesert(GroundItemEnum key)
	{
		// None counts as desert here, and any category absent from desertItems, e.g. Rock or
		// Building, returns false instead of throwing.
		return desertItems.ContainsKey(key);
	}

	public bool IsPassable(GroundItemEnum key)
	{
		// Indexer lookup: a category not among the ten added in the constructor throws instead of
		// returning false.
		return passable[key];
	}

	public bool IsPassableForWorm(GroundItemEnum key)
	{
		return passableForWorm[key];
	}

	public bool IsPassableForSoldier(GroundItemEnum key)
	{
		return passableForSoldiers[key];
	}
}
