/*
 * Lists twenty-one color names alphabetically, as enum values zero through twenty.
 */
using UnityEngine;

public enum Colors
{
	aqua,
	black,
	blue,
	brown ,
	cyan ,
	darkblue ,
	fuchsia ,
	green ,
	grey ,
	lightblue ,
	lime ,
	magenta ,
	maroon ,
	navy ,
	olive ,
	purple ,
	red ,
	silver ,
	teal ,
	white ,
	yellow 
}
