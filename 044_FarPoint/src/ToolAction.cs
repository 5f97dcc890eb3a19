/*
 * Twenty-two numbered actions, Action0 through Action21, whose values match their numeric
 * suffixes.
 */
using GrapeCity.Spreadsheet;

internal enum ToolAction
{
    Action0,
    Action1,
    Action2,
    Action3,
    Action4,
    Action5,
    Action6,
    Action7,
    Action8,
    Action9,
    Action10,
    Action11,
    Action12,
    Action13,
    Action14,
    Action15,
    Action16,
    Action17,
    Action18,
    Action19,
    Action20,
    Action21
}
