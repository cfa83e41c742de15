namespace Origin.Cryptography
{
#pragma warning disable 1591

	/// <summary>
	/// 加密配置节点
	/// </summary>
	public class HashConfig
	{
		/// <summary>
		/// 初始化 Origin.Cryptography.HashConfig 类的新实例
		/// </summary>
		public HashConfig()
		{
		}

		/// <summary>
		/// 获取或设置哈希算法对应的类型
		/// </summary>
		public string HashType { get; set; }

		/// <summary>
		/// 获取或设置哈希算法类类型
		/// </summary>
		public string Provider { get; set; }
	}

#pragma warning restore 1591
}
