/// <summary>
/// The non-consumable products god_nonconsume00 to 03, in that order; also the index into
/// GameManager.nonConsumeItem.
/// </summary>
public enum NonConsumeItem {
	InfinityTimeItem,
	InfinityHintItem,
	RemoveAD,
	Package
}
