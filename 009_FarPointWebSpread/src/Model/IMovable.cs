/*
 * Index-based edits on a list of Count entries: add, remove, clear, copy, move and swap runs of
 * entries.
 */
namespace FarPoint.Web.Spread.Model
{
	public interface IMovable
	{
        void Add(int index, int count);
        void Remove(int index, int count);
        void Clear(int index, int count);
        void Copy(int fromIndex, int toIndex, int count);
        void Move(int fromIndex, int toIndex, int count);
        void Swap(int fromIndex, int toIndex, int count);
        int Count{get;}
	}
}
