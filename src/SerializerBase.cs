/*
 * Holds -1 as the type id that marks a null object reference.
 */
namespace App.Core {
public class SerializerBase {
	protected int NullMarker = -1;
}
}
