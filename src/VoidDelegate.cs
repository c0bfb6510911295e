/// <summary>
/// A routine with no arguments and no result, handed around as a callback.
/// </summary>
public delegate void VoidDelegate();
