namespace WelreTia.SOLDETIA
{
	/// <summary>
	/// Feip项纪录提供者
	/// </summary>
	internal interface ISoldetiaItemRecordProvider
	{
		/// <summary>
		/// 把本身所对应的项记录到Feip模块
		/// </summary>
		/// <param name="soldetiaManager"></param>
		void TimingRecord(ISoldetiaManager soldetiaManager);

		/// <summary>
		/// 向Feip模块注册自己的项
		/// </summary>
		/// <param name="soldetiaManager"></param>
		void RegisterTimingRecord(ISoldetiaManager soldetiaManager);
	}
}
