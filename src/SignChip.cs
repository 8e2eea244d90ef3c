/*
 * Declares SignChip as a Chip subclass that adds nothing of its own.
 */
using Match3Engine;
public class SignChip : Chip
{
}
