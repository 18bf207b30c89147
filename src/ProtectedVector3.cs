using System;
using System.Runtime.InteropServices;

using UnityEngine;

// For floats and vector3s.
// Data is stored as integer equivalent and reversed via a key/secret int
[System.Serializable]
public struct ProtectedVector3 : IEquatable<ProtectedVector3>, IDisposable
{
	// Data is stored in struct as integers
	[SerializeField]
	[HideInInspector]
	private int _value1, _value2, _value3;

	// Secret is per-field random, so when we check equality the encrypted value should never be the end even if the key is w/e
	[SerializeField]
	[HideInInspector]
	private int _secret;

	// Storage for conversion between int and float data
	[StructLayout(LayoutKind.Explicit)]
	private struct Conversion
	{
		/// <summary>
		/// Both fields share offset 0, so writing the float and reading the int gives its raw bit
		/// pattern, and the reverse also holds.
		/// </summary>
		[FieldOffset(0)] internal float Value;
		[FieldOffset(0)] internal int I0;

		/// <summary>
		/// Each constructor first assigns the other field only because every struct field must be
		/// assigned, and the second write overwrites it.
		/// </summary>
		public Conversion(float f) { I0 = 0; Value = f; }
		public Conversion(int i) { Value = 0; I0 = i; }
	}

	#region Constructors
	/// <summary>
	/// One float fills all three components with the same value.
	/// </summary>
	internal ProtectedVector3(float value = 0)
	{
		// Randomise secret to obfuscate raw data in memory and file system
		_secret = IxmeVanUnityTools.SecureRandom.NextInt();

		// Encrypt each float value
		_value1 = new Conversion(value).I0 ^ _secret;
		_value2 = new Conversion(value).I0 ^ _secret;
		_value3 = new Conversion(value).I0 ^ _secret;
	}

	internal ProtectedVector3(float x, float y, float z)
	{
		// Randomise secret to obfuscate raw data in memory and file system
		_secret = IxmeVanUnityTools.SecureRandom.NextInt();

		// Encrypt each float value
		_value1 = new Conversion(x).I0 ^ _secret;
		_value2 = new Conversion(y).I0 ^ _secret;
		_value3 = new Conversion(z).I0 ^ _secret;
	}

	internal ProtectedVector3(Vector3 value)
	{
		// Randomise secret to obfuscate raw data in memory and file system
		_secret = IxmeVanUnityTools.SecureRandom.NextInt();

		// Encrypt each float value
		_value1 = new Conversion(value.x).I0 ^ _secret;
		_value2 = new Conversion(value.y).I0 ^ _secret;
		_value3 = new Conversion(value.z).I0 ^ _secret;
	}
	#endregion

	#region Private Methods
	// Decrypts values and returns as the requested Equivalent
	internal Vector3 Value {
		// XOR undoes itself. With x = 1f, the bits 0x3F800000 are stored as 0x3F800000 ^ _secret,
		// and XOR with _secret restores 0x3F800000.
		get { return new Vector3(new Conversion(_value1 ^ _secret).Value, new Conversion(_value2 ^ _secret).Value, new Conversion(_value3 ^ _secret).Value); }
		// The setter keeps the current secret. Only constructors draw a new one.
		set { _value1 = new Conversion(value.x).I0 ^ _secret; _value2 = new Conversion(value.y).I0 ^ _secret; _value3 = new Conversion(value.z).I0 ^ _secret; }
	}
	#endregion

	// Remove as much sensitive data as possible from memory less secure
	public void Dispose()
	{
		// This clears only this copy, and other copies of the struct keep their own secret and
		// values.
		_secret = 0;
		_value1 = _value2 = _value3 = 0;
	}

	#region Public methods
	public override string ToString() { return Value.ToString(); }
	public string ToString(string format) { return Value.ToString(format); }
	/// <summary>
	/// The hash comes from the decoded values, so equal vectors stored under different secrets hash
	/// alike.
	/// </summary>
	public override int GetHashCode() { return Value.GetHashCode(); }
	public override bool Equals(object obj)
	{
		// Checks for other ProtectedVector3 objects must convert to normal Values else they will also compare their secrets which makes them seem different
		if (obj is ProtectedVector3)
		{
			var q = (ProtectedVector3)obj;
			// XOR with both secrets re-encodes q's bits under this secret, so this compares raw
			// bit patterns. 0f and -0f differ, and NaNs with identical bits are equal.
			if (_value1 == (q._value1 ^ _secret ^ q._secret)
				&& _value2 == (q._value2 ^ _secret ^ q._secret)
				&& _value3 == (q._value3 ^ _secret ^ q._secret)) return true;
		}
		else if (obj is float) { if (Value.x == (float)obj && Value.y == (float)obj && Value.z == (float)obj) return true; }
		else if (obj is Vector3) { if (Value == (Vector3)obj) return true; }

		// Anything else is automatically false
		return false;
	}
	#endregion

	#region Operator Overloads
	/// <summary>
	/// This is reached only through the interface, for example by generic collections, and runs the
	/// same bitwise test as Equals(object).
	/// </summary>
	bool IEquatable<ProtectedVector3>.Equals(ProtectedVector3 v)
	{
		// For comparing obfuscated fields without casting to non encrypted form
		if (_value1 == (v._value1 ^ _secret ^ v._secret) && _value2 == (v._value2 ^ _secret ^ v._secret) && _value3 == (v._value3 ^ _secret ^ v._secret)) return true;
		else return false;
	}

	public static bool operator ==(ProtectedVector3 val1, ProtectedVector3 val2)
	{
		// Corrects default comparison of null == null as false
		if ((object)val1 == null && (object)val2 == null) return true;
		return val1.Equals(val2);
	}

	public static bool operator !=(ProtectedVector3 val1, ProtectedVector3 val2)
	{
		// Corrects default comparison of null != null as true
		if ((object)val1 == null && (object)val2 == null) return false;
		return !val1.Equals(val2);
	}

	// Passes comparison right to Equals, allowing comparing of encrypted values without casting to non encrypted variants: not exactly sure why Unity doesn't just implicitly convert self or take care of this itself, since it compiles this fine without Equals() defined anyway
	public static bool operator ==(ProtectedVector3 val1, float val2) { return val1.Equals(val2); }
	public static bool operator !=(ProtectedVector3 val1, float val2) { return !val1.Equals(val2); }

	public static bool operator ==(ProtectedVector3 val1, Vector3 val2) { return val1.Equals(val2); }
	public static bool operator !=(ProtectedVector3 val1, Vector3 val2) { return !val1.Equals(val2); }

	// As above, anti-order of comparison
	public static bool operator ==(float val2, ProtectedVector3 val1) { return val1.Equals(val2); }
	public static bool operator !=(float val2, ProtectedVector3 val1) { return !val1.Equals(val2); }

	// Needed to correcltly reset struct when re-instantiated in inspector at runtime
	public static bool operator ==(ProtectedVector3 val1, System.Object val2) { return val1.Equals(val2); }
	public static bool operator !=(ProtectedVector3 val1, System.Object val2) { return !val1.Equals(val2); }


	// Arithmetic decrypts both operands and returns a newly encrypted result
	public static ProtectedVector3 operator +(ProtectedVector3 f1, ProtectedVector3 f2)
	{
		// The result gets a fresh secret, and both operands stay unchanged.
		return new ProtectedVector3(f1.Value + f2.Value);
	}

	public static ProtectedVector3 operator -(ProtectedVector3 f1, ProtectedVector3 f2)
	{
		return new ProtectedVector3(f1.Value - f2.Value);
	}

	// Implicit conversion is largely pointless since == is overloaded, but it's required to convert from Unity Vector3s to the encrypted version so to not waste that time and effort
	public static implicit operator Vector3(ProtectedVector3 d) { return d.Value; }
	/// <summary>
	/// Every conversion from Vector3 draws a new random secret.
	/// </summary>
	public static implicit operator ProtectedVector3(Vector3 d) { return new ProtectedVector3(d); }
	#endregion

}
