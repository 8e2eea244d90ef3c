/*
 * Where a newly placed object goes among its siblings: first (drawn beneath the others) or last
 * (drawn on top).
 */
public enum Sibling
{
	SetAsFirstSibling,
	SetAsLastSibling
}
