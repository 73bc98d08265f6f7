// The magic books the player collects (Book, BookUIItem).
public enum BookType
{
	kBlack,
	kBlue,
	kGreen,
	kOrange
}
