// Stand-in for the recorder's DirectShow types: CPRMScrClassLib only passes them on, so they
// stay empty.
namespace Ixtevik.DShow
{
	public interface IGraphBuilder
	{
	}

	public interface IPin
	{
	}
}
