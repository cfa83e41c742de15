namespace Seal.SoftDog.Model
{
	/// <summary>
	/// 数据提供者基类。
	/// </summary>
	/// <typeparam name="T">数据类型</typeparam>
	public abstract class DataProviderBase<T> where T : class
	{
		/// <summary>
		/// 初始化数据模型。
		/// </summary>
		/// <param name="inputs">参数。</param>
		public abstract void InitDataSource(params object[] inputs);

		/// <summary>
		/// 获取数据模型。
		/// </summary>
		/// <returns>数据。</returns>
		public abstract T GetData();

		/// <summary>
		/// 设置数据模型。
		/// </summary>
		/// <param name="model">数据。</param>
		public abstract void SetData(T model);
		/// <summary>
		/// 释放数据资源。
		/// </summary>
		/// <param name="inputs">参数</param>
		public abstract void ReleaseDataSource(params object[] inputs);
	}
}
