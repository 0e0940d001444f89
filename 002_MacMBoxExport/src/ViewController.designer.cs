using Foundation;
using System.CodeDom.Compiler;

namespace MacMBoxExport
{
	[Register ("ViewController")]
	partial class ViewController
	{
		
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
