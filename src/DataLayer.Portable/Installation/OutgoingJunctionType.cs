/*
 * Lists the ways an outgoing is joined, plus an Undefined zero value.
 */
namespace DataLayer.Portable.Installation
{
    public enum OutgoingJunctionType
    {
        Undefined,
        Direct,
        TerminalExceptPE,
        TerminalExceptNPE
    }
}
