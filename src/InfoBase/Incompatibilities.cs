using System;
using System.Globalization;
using System.Xml;
using Stream = System.IO.Stream;

namespace Siemens.Automation.CompatibilityCheck.InfoBase
{
	/// <summary>
	/// Information base read from the InfoBase.xml embedded in this assembly: its product lines and its incompatibilities,
	/// with the display messages named by the message id attribute of the derived class.
	/// </summary>
	public abstract class Incompatibilities : IncompatibilitiesBase
	{
		/// <summary>
		/// Constructs a new instance of <see cref="Incompatibilities">Incompatibilities</see> from the embedded information base.
		/// </summary>
		/// <param name="cultureInfo">Selects the text resource for this <see cref="System.Globalization.CultureInfo">CultureInfo</see>.</param>
		/// <param name="messageIdAttribute">Name of the incompatibility attribute holding the resource id of the display message.</param>
		internal Incompatibilities(CultureInfo cultureInfo, string messageIdAttribute)
			: base(cultureInfo)
		{
			var productLines = new ProductLines();
			ProductInfoList productLine = null;

			using (Stream infoBase = typeof(Incompatibilities).Assembly.GetManifestResourceStream(typeof(Incompatibilities), "InfoBase.xml"))
			using (XmlReader xmlReader = XmlReader.Create(infoBase))
			{
				while (xmlReader.Read())
				{
					if (xmlReader.NodeType != XmlNodeType.Element)
						continue;

					switch (xmlReader.LocalName)
					{
						case "productLine":
							productLine = new ProductInfoList();
							productLines.Add(productLine);
							break;
						case "product":
							productLine.Add(new ProductInfo(xmlReader));
							break;
						case "incompatibility":
							Reaction reaction = (Reaction)Enum.Parse(typeof(Reaction), xmlReader.GetAttribute("reaction"));
							string displayMessage = GetValueFromResource(xmlReader.GetAttribute(messageIdAttribute));
							Add(new Incompatibility(reaction, displayMessage, xmlReader.GetAttribute("id1"), xmlReader.GetAttribute("id2")));
							break;
					}
				}
			}

			SetProductLines(productLines);
		}
	}
}
