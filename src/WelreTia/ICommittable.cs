namespace WelreTia
{
	/// <summary>
	/// 可以提交变化的对象
	/// </summary>
	public interface ICommittable
	{
		/// <summary>
		/// 提交变化，尤其是给服务器变化
		/// </summary>
		/// <param name="op"></param>
		/// <returns>成功修改返回true，否则返回false</returns>
		bool CommitChanges(AsyncBizOperation op);

	}
}
