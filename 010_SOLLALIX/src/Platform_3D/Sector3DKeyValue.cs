/*
 * Maps each GeometryModel3D to the DiceFace it belongs to, with overloads that unwrap a
 * Raw3DGeometry to its fwGeometry3D. Arrays of keys or values are copied out in the dictionary's
 * enumeration order, which the int indexer also follows. After Close the dictionary is gone and
 * every member throws.
 */
using System;
using SOLLALIX.Platform_Core;
using SOLLALIX.Model_Collection;
using System.Windows.Media.Media3D;
using System.Collections.Generic;
using System.Linq;

namespace SOLLALIX.Platform_3D
{
	public class Sector3DKeyValue
	{
		const string Name = "Sector3DKeyValue";

		Dictionary<GeometryModel3D, DiceFace> fw3DKeyValue;

		public DiceFace this[int index]
		{ get { return Value(index); } }

		public DiceFace this[GeometryModel3D key]
		{ get { return Value(key); } }

		public DiceFace this[Raw3DGeometry key]
		{ get { return this[key.fwGeometry3D]; } }
		public int ndCount { get { return fw3DKeyValue.Count; } }

		/// <summary>
		/// Faces that are not a T become null entries. On failure, null is returned and the report
		/// is labelled ArrayValue.
		/// </summary>
		public T[] ArrayOf<T>() where T : DiceFace
		{
			int lIndex = -1;
			T[] f;

			try
			{
				f = new T[fw3DKeyValue.Count];

				foreach (KeyValuePair<GeometryModel3D, DiceFace> itFace in fw3DKeyValue)
				{ f[lIndex += 1] = itFace.Value as T; }
			}
			catch (Exception x)
			{
				f = null;
				GearPlatform.ShowException(x, Name, "ArrayValue");
			}

			return f;
		}

		public void Add(Raw3DGeometry parKey3D, DiceFace parFace)
		{ Add(parKey3D.fwGeometry3D, parFace); }

		/// <summary>
		/// Adding a model that is already a key throws ArgumentException.
		/// </summary>
		private void Add(GeometryModel3D parKey3D, DiceFace parFace)
		{ fw3DKeyValue.Add(parKey3D, parFace); }

		public void Delete(Raw3DGeometry parKey3D)
		{ Delete(parKey3D.fwGeometry3D); }

		private void Delete(GeometryModel3D parKey3D)
		{ fw3DKeyValue.Remove(parKey3D); }

		public void DeleteAll()
		{ fw3DKeyValue.Clear(); }

		public GeometryModel3D[] ArrayKey()
		{
			int lIndex = -1;
			GeometryModel3D[] f;

			try
			{
				f = new GeometryModel3D[fw3DKeyValue.Count];

				foreach (KeyValuePair<GeometryModel3D, DiceFace> itFace in fw3DKeyValue)
				{ f[lIndex += 1] = itFace.Key; }
			}
			catch (Exception x)
			{
				f = null;
				GearPlatform.ShowException(x, Name, "ArrayKey");
			}

			return f;
		}

		public DiceFace[] ArrayValue()
		{ return this.ArrayOf<DiceFace>(); }

		/// <summary>
		/// Matches on the exact table id and returns an empty array when none match.
		/// </summary>
		public DiceFace[] GetByTableName(string parTableName)
		{
			RawIndex lGhetto;
			DiceFace[] f;

			try
			{
				f = ArrayValue();
				lGhetto = new RawIndex();

				foreach (DiceFace lFace in f)
				{
					if (lFace.atTableId == parTableName)
					{ lGhetto.Add(lFace); }
				}

				f = lGhetto.ArrayOf<DiceFace>();
			}
			catch (Exception x)
			{
				f = null;
				GearPlatform.ShowException(x, Name, "GetByTableName");
			}

			return f;
		}

		public bool ExistKey(Raw3DGeometry parKey)
		{ return ExistKey(parKey.fwGeometry3D); }

		public bool ExistKey(GeometryModel3D parKey)
		{ return fw3DKeyValue.ContainsKey(parKey); }

		/// <summary>
		/// Throws KeyNotFoundException for an unknown model.
		/// </summary>
		public DiceFace Value(GeometryModel3D parKey)
		{ return fw3DKeyValue[parKey]; }

		/// <summary>
		/// ElementAt walks the entries up to parIndex on every call.
		/// </summary>
		public DiceFace Value(int parIndex)
		{ return fw3DKeyValue.ElementAt(parIndex).Value; }

		public Sector3DKeyValue()
		{ fw3DKeyValue = new Dictionary<GeometryModel3D, DiceFace>(); }

		public virtual void Close()
		{
			fw3DKeyValue?.Clear();
			fw3DKeyValue = null;
		}
	}
}
