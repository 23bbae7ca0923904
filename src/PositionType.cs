using System.Xml.Serialization;

namespace Schemas {

	/// <summary>
	/// Where something is: given by coordinates or by a scene object.
	/// </summary>
	[XmlInclude (typeof (CoordinatePositionType)), XmlInclude (typeof (PlaceholderPositionType))]
	public abstract class PositionType {
	}
}
