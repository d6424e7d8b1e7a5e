// Stand-in for Anti-Cheat Toolkit's obscured value types (CodeStage.AntiCheat.ObscuredTypes):
// they hold their plain value and convert to and from it implicitly, so arithmetic and
// comparisons run on the plain type.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>
	{
		private int value;

		private ObscuredInt(int value)
		{
			this.value = value;
		}

		public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);

		public static implicit operator int(ObscuredInt value) => value.value;

		public bool Equals(ObscuredInt other) => value == other.value;

		public override bool Equals(object obj) => obj is ObscuredInt other && Equals(other);

		public override int GetHashCode() => value.GetHashCode();

		public override string ToString() => value.ToString();
	}

	[Serializable]
	public struct ObscuredBool : IEquatable<ObscuredBool>
	{
		private bool value;

		private ObscuredBool(bool value)
		{
			this.value = value;
		}

		public static implicit operator ObscuredBool(bool value) => new ObscuredBool(value);

		public static implicit operator bool(ObscuredBool value) => value.value;

		public bool Equals(ObscuredBool other) => value == other.value;

		public override bool Equals(object obj) => obj is ObscuredBool other && Equals(other);

		public override int GetHashCode() => value.GetHashCode();

		public override string ToString() => value.ToString();
	}
}
