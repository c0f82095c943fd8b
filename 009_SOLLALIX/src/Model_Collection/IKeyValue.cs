using System;
namespace SOLLALIX.Model_Collection
{
	/// <summary>
	/// Shared contract for key-value containers that can be read by key or by position.
	/// </summary>
	public interface IKeyValue
	{
		int atCount { get; }
		/// <summary>
		/// Array of KeyValues 
		/// </summary>
		string[] ArrayKey();

		/// <summary>
		/// Array of Values Objects
		/// </summary>
		object[] ArrayValue();
		/// <summary>
		/// Format StringValue
		/// </summary>
		/// <param name="parField">
		/// Column
		/// </param>
		string FormatValue(SOLLALIX.Model_AppXml.NodeField parField);
		/// <summary>
		/// Every value getter comes in two forms, one by index and one by key.
		/// </summary>
		object Value(int parIndex);
		object Value(string parKey);

		/// <summary>
		/// Test for Key Name
		/// </summary>
		/// <param name="parKey">
		/// Key to exist
		/// </param>
		bool ExistKey(string parKey);
		bool IsEqualStr(string parKey, object parValue);
		bool ValueEquals(int parIndex, object parValue);
		bool ValueBool(int parIndex);
		bool ValueBool(string parKey);
		DateTime ValueDateTime(int parIndex);
		DateTime ValueDateTime(string parKey);
		double ValueDbl(int parIndex);
		double ValueDbl(string parKey);
		float ValueFlt(int parIndex);
		float ValueFlt(string parKey);
		T ValueEnum<T>(int parIndex);
		T ValueEnum<T>(string parKey);
		int ValueInt(int parIndex);
		int ValueInt(string parKey);
		string ValueStr(int parIndex);
		string ValueStr(string parKey);
		int ValueLength(int parIndex);
		int ValueLength(string parKey);
		string RemoveSpecial(int parIndex);
		string RemoveSpecial(string parName);
		void SetValue(int parIndex, object parValue);
		void SetValue(string parKey, object parValue);
		/// <summary>
		/// Merges values from another collection into this one.
		/// </summary>
		void Update(IKeyValue parListKeyValue);
		/// <summary>
		/// Releases values; all the command and zip Close overrides end with this call.
		/// </summary>
		void Close();
	}
}
