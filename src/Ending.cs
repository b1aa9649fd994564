/// <summary>
/// Ending numbers of a character: 0 normal, 1 faith, 2 repentance, 3 bad (mental 0).
/// </summary>
public enum Ending {
	a_ending,
	b_ending,
	c_endeing,
	d_endding
}
