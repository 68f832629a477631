/*
 * Enums and constants for zlib and deflate compression: levels, modes, strategies, flush types,
 * status codes and buffer sizes.
 */
namespace Ionic.Zlib
{
	internal enum BlockState
	{
		NeedMore,
		BlockDone,
		FinishStarted,
		FinishDone
	}

	/// <summary>
	/// Named levels alias numeric ones: None equals Level0, BestSpeed equals Level1, Default equals
	/// Level6 and BestCompression equals Level9.
	/// </summary>
	public enum CompressionLevel {
		None = 0,
		Level0 = 0,
		BestSpeed = 1,
		Level1 = 1,
		Level2 = 2,
		Level3 = 3,
		Level4 = 4,
		Level5 = 5,
		Default = 6,
		Level6 = 6,
		Level7 = 7,
		Level8 = 8,
		BestCompression = 9,
		Level9 = 9
	}

	public enum CompressionMode {
		Compress,
		Decompress
	}

	public enum CompressionStrategy {
		Default,
		Filtered,
		HuffmanOnly
	}

	internal enum DeflateFlavor {
		Store,
		Fast,
		Slow
	}

	public enum FlushType
	{
		None,
		Partial,
		Sync,
		Full,
		Finish
	}

	public static class ZlibConstants {
		/// <summary>
		/// Fifteen window bits is the largest deflate window, 32 KB.
		/// </summary>
		public const int WindowBitsMax = 15;
		public const int WindowBitsDefault = 15;
		/// <summary>
		/// Status codes follow zlib: zero is success, one is end of stream and negative values are
		/// errors.
		/// </summary>
		public const int Z_OK = 0;
		public const int Z_STREAM_END = 1;
		public const int Z_NEED_DICT = 2;
		public const int Z_STREAM_ERROR = -2;
		public const int Z_DATA_ERROR = -3;
		public const int Z_BUF_ERROR = -5;
		public const int WorkingBufferSizeDefault = 16384;
		public const int WorkingBufferSizeMin = 1024;
	}

	internal enum ZlibStreamFlavor {
		ZLIB = 1950,
		DEFLATE = 1951,
		GZIP = 1952
	}
}
