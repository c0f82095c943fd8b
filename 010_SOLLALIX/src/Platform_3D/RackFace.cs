/*
 * Keeps a rack of DiceFace objects in scFace, each placed by its integer atPosition. A new face
 * gets the position one past the last. Faces are created with a table id and texture type,
 * optionally given a texture, and then added. NormalizePosition, NormalizeLeft and SolveCube
 * rewrite positions to close gaps or spread out duplicates. GetByPosition finds a face through a
 * key search on the position attribute. Most members catch exceptions, report them and return
 * false or null.
 */
using System;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Platform_Core;
using System.Windows.Media.Media3D;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;

namespace SOLLALIX.Platform_3D
{
	public class RackFace : SectorFace
	{
		const string Name = "RackFace";

		/// <summary>
		/// Reads go to scFace. Writes by index go to scFace directly, while writes by key go
		/// through the base indexer.
		/// </summary>
		public DiceFace this[int index]
		{
			get { return scFace.ValueAs<DiceFace>(index); }
			set { scFace[index] = value; ; }
		}

		public DiceFace this[string key]
		{
			get { return scFace.ValueAs<DiceFace>(key); }
			set { base[key] = value; }
		}

		/// <summary>
		/// Returns the face at the first or last position, or null when no face holds it.
		/// </summary>
		public DiceFace ndFirstFace
		{ get { return GetByPosition(FirstPosition()); } }

		public DiceFace ndLastFace
		{ get { return GetByPosition(LastPosition()); } }

		/// <summary>
		/// Lays out test positions over the faces. Case 1 counts up by two from -5, and case 2
		/// counts down by two from 5. Case 3 draws random positions from the first position up to,
		/// but not including, the last. Case 4 sets a fixed layout with gaps and duplicates on
		/// twelve faces, so it needs at least twelve.
		/// </summary>
		private bool TesteNormalizePosition(int parTesteId)
		{
			bool f = false;

			try
			{
				int lPos, lLast;
				DiceFace[] lFaceArray = ArrayNode();

				switch (parTesteId)
				{
					case 1:
						lPos = -5;
						foreach (DiceFace letFace in lFaceArray)
						{ letFace.atPosition = lPos; lPos += 2; }
						break;

					case 2:
						lPos = 5;
						foreach (DiceFace letFace in lFaceArray)
						{ letFace.atPosition = lPos; lPos -= 2; }
						break;

					case 3:
						lPos = FirstPosition();
						lLast = LastPosition();

						foreach (DiceFace letFace in lFaceArray)
						{ letFace.atPosition = new Random(DateTime.Now.Millisecond).Next(lPos, lLast); }
						break;

					case 4:
						this[0].atPosition = -5;
						this[1].atPosition = 3;
						this[2].atPosition = 3;
						this[3].atPosition = 3;
						this[4].atPosition = -4;
						this[5].atPosition = 1;
						this[6].atPosition = 1;
						this[7].atPosition = -2;
						this[8].atPosition = -5;
						this[9].atPosition = 1;
						this[10].atPosition = 2;
						this[11].atPosition = -2;
						break;
				}
			}
			catch (Exception x) { GearPlatform.ShowException(x, Name, "TesteNormalizePosition"); }

			return f;
		}

		/// <summary>
		/// Walks the sorted positions once, starting from one below the first position. A gap
		/// larger than one moves that face down next to the nearest occupied position below it. A
		/// repeated position is spread out by SolveDuplicatePosition, and if that fails, false
		/// comes back at once. Example, if the first position is -1 and faces sit at -1 and 2: -1
		/// follows -2, so it stays. Then 2 leaves a gap of 3, and FreePositionLeft(1) skips the
		/// empty 1 and 0 to stop at -1, giving the face position 0.
		/// </summary>
		public bool NormalizePosition()
		{
			bool f = false;

			try
			{
				int lLast = FirstPosition() - 1;
				int lDiff;

				foreach (int itPos in PositionOrdered())
				{
					lDiff = lLast - itPos;
					lLast = itPos;

					if (lDiff < -1)
					{ GetByPosition(itPos).atPosition = lLast = FreePositionLeft(itPos - 1); }
					else if (lDiff == 0)
					{
						if (!SolveDuplicatePosition(KeyValPosition(), itPos))
						{ return f; }
					}
				}

				f = true;
			}
			catch (Exception x) { GearPlatform.ShowException(x, Name, "NormalizePosition"); }

			return f;
		}

		/// <summary>
		/// Packs the negative side towards -1. Scanning from -1 down to the first position, a face
		/// directly below the last kept one stays, and any other face moves to one below it. Faces
		/// at -1 and -3 end at -1 and -2.
		/// </summary>
		public bool NormalizeLeft()
		{
			bool f = false;
			int lLeftMostPosition = 0;

			try
			{
				DiceFace itFace;

				for (int pos = -1; pos >= FirstPosition(); pos--)
				{
					itFace = GetByPosition(pos);

					if (itFace != null)
					{
						if (itFace.atPosition - lLeftMostPosition == -1)
						{ lLeftMostPosition = pos; }
						else
						{ itFace.atPosition = lLeftMostPosition = lLeftMostPosition - 1; }
					}
				}

				f = true;
			}
			catch (Exception x) { GearPlatform.ShowException(x, Name, "NormalizeLeft"); }

			return f;
		}

		/// <summary>
		/// Renumbers all faces in array order so that the first face with a model lands on -1. With
		/// that face at index 2, the positions run -3, -2, -1, 0 and so on. With no modelled face,
		/// FirstFaceIndex is -1 and the first face gets 0.
		/// </summary>
		public bool SolveCube()
		{
			bool f = false;

			try
			{
				DiceFace[] letFaceArray = ArrayNode();
				int lPosition = -FirstFaceIndex;

				foreach (DiceFace let in letFaceArray)
				{
					let.atPosition = lPosition - 1;
					lPosition++;
				}

				f = true;
			}
			catch (Exception x) { GearPlatform.ShowException(x, Name, "SolveCube"); }

			return f;
		}

		public DiceFace GetByTableId(string parTableId)
		{
			DiceFace f = null;

			try
			{
				foreach (DiceFace itFace in ArrayNode())
				{
					if (itFace.atTableId.Equals(parTableId))
					{
						f = itFace;
						break;
					}
				}
			}
			catch (Exception x) { GearPlatform.ShowException(x, Name, "GetByTableId"); }

			return f;
		}

		/// <summary>
		/// Takes the first matching key, so when positions repeat only one of the faces at that
		/// position is returned.
		/// </summary>
		public DiceFace GetByPosition(Int32 parPosition)
		{
			DiceFace f = null;

			try
			{
				string[] lAKey = scFace.ArrayKey(NodeFace.c_position, parPosition.ToString());

				if (lAKey.Length > 0)
				{ f = scFace.ValueAs<DiceFace>(lAKey[0]); }
			}
			catch (Exception x) { GearPlatform.ShowException(x, Name, "GetByPosition"); }

			return f;
		}

		public DiceFace[] ArrayNode()
		{ return scFace.ArrayOf<DiceFace>(); }

		/// <summary>
		/// Returns the index, in ArrayNode order, of the first face at parPosition, or -1.
		/// </summary>
		public int PositionToIndex(int parPosition)
		{
			int lIndex = -1;

			try
			{
				DiceFace[] lFaceArray = ArrayNode();

				for (int i = 0; i < lFaceArray.Length; i++)
				{
					if (lFaceArray[i].atPosition == parPosition)
					{
						lIndex = i;
						break;
					}
				}
			}
			catch (Exception x) { GearPlatform.ShowException(x, Name, "PositionToIndex"); }

			return lIndex;
		}

		/// <summary>
		/// Returns the index, in ArrayNode order, of the first face that has a 3D model, or -1 when
		/// none has one.
		/// </summary>
		int FirstFaceIndex
		{
			get
			{
				int f = -1, lIndex = -1;

				try
				{
					foreach (DiceFace letFace in ArrayNode())
					{
						lIndex++;

						if (letFace.scModel3D != null)
						{
							f = lIndex;
							break;
						}
					}
				}
				catch (Exception x) { GearPlatform.ShowException(x, Name, "FirstFaceIndex"); }

				return f;
			}
		}

		public void DeleteAll()
		{
			scFace.DeleteAll();
			base.DeleteAll();
		}
		/// <summary>
		/// An empty rack gives -1, so the first face added sits at -1; later faces go one past the
		/// last position.
		/// </summary>
		protected int NextPosition()
		{
			int f = -1;

			if (ndCount > 0)
			{ f = LastPosition() + 1; }

			return f;
		}

		/// <summary>
		/// Collects every face at parPosition; with fewer than two there is nothing to solve.
		/// Otherwise they take consecutive positions starting at parPosition, and the call repeats
		/// on a fresh position map at parPosition + 1, where a moved face may now meet one already
		/// there. Three faces at 3 and one at 4 become 3, 4, 5 and 4. The next call spreads the two
		/// at 4 to 4 and 5, and the call after that spreads the two at 5 to 5 and 6.
		/// </summary>
		private bool SolveDuplicatePosition(RawKeyValue parKeyValue, int parPosition)
		{
			bool f = false;

			try
			{
				string[] lAKey = parKeyValue.ArrayKey();
				int lNextPos;
				RawIndex lGhetto = new RawIndex();
				DiceFace[] lADice;

				foreach (string itKey in lAKey)
				{
					if (this[itKey].atPosition == parPosition)
					{ lGhetto.Add(this[itKey]); }
				}

				lADice = lGhetto.ArrayOf<DiceFace>();

				if (lADice.Length < 2)
				{ return f = true; }

				lNextPos = parPosition + 1;

				foreach (DiceFace letDice in lADice)
				{
					letDice.atPosition = parPosition;
					parPosition++;
				}

				f = SolveDuplicatePosition(KeyValPosition(), lNextPos);
			}
			catch (Exception x) { GearPlatform.ShowException(x, Name, "SolveDuplicatePosition"); }

			return f;
		}

		/// <summary>
		/// Steps down from parPosition until it reaches a taken position, then returns the position
		/// just above it.
		/// </summary>
		private int FreePositionLeft(int parPosition)
		{
			while (GetByPosition(parPosition) == null)
			{ parPosition--; }

			return parPosition + 1;
		}

		/// <summary>
		/// Holds one entry per face, so repeated positions end up next to each other after sorting.
		/// </summary>
		private Int32[] PositionOrdered()
		{
			Int32[] lAPosition = KeyValPosition().ArrayOf<Int32>();
			Array.Sort(lAPosition);

			return lAPosition;
		}

		/// <summary>
		/// Maps each face key to its position; returns null if building the map fails.
		/// </summary>
		public RawKeyValue KeyValPosition()
		{
			RawKeyValue f;

			try
			{
				string[] lAKey = scFace.ArrayKey();

				f = new RawKeyValue();

				foreach (string itkey in lAKey)
				{ f.Add(itkey, this[itkey].atPosition); }
			}catch(Exception x)
			{
				f = null;
				GearPlatform.ShowException(x, Name, "KeyValPosition");
			}

			return f;
		}

		/// <summary>
		/// The face is added to the rack only when its texture loads, but it is returned either
		/// way.
		/// </summary>
		public T Add<T>(string parTableId,
			sollalix_Texture parType,
			string parTexture)
				where T : DiceFace
		{
			T f;

			try
			{
				f = Create<T>(parTableId, parType);

				if (f.SetTexture(parTexture))
				{ Add(f); }
			}
			catch (Exception x)
			{
				f = null;
				GearPlatform.ShowException(x, Name, "Add");
			}

			return f;
		}

		/// <summary>
		/// Unlike the generic overload, this one adds the face first and then sets the texture,
		/// ignoring whether that worked.
		/// </summary>
		public DiceFace Add(string parTableId,
			sollalix_Texture parType,
			string parTexture)
		{
			DiceFace f = Add(parTableId, parType);
			f.SetTexture(parTexture);

			return f;
		}

		public T Add<T>(string parTableId,
			sollalix_Texture parType)
				where T : DiceFace
		{
			T f;

			try
			{
				f = Create<T>(parTableId, parType);
				Add(f);
			}
			catch (Exception x)
			{
				f = null;
				GearPlatform.ShowException(x, Name, "Add");
			}

			return f;
		}

		public DiceFace Add(string parTableId,
			sollalix_Texture parTextureType,
			byte[] parTexture)
		{
			DiceFace f;

			try
			{
				f = Create<DiceFace>(parTableId, parTextureType);

				if (f.SetTexture(parTexture))
				{ Add(f); }
			}
			catch (Exception x)
			{
				f = null;
				GearPlatform.ShowException(x, Name, "Add");
			}

			return f;
		}

		public DiceFace Add(string parTableId,
			sollalix_Texture parTextureType)
		{
			DiceFace f;

			try
			{
				f = Create<DiceFace>(parTableId, parTextureType);
				f = Add(f);
			}
			catch (Exception x)
			{
				f = null;
				GearPlatform.ShowException(x, Name, "Add");
			}

			return f;
		}

		/// <summary>
		/// Builds a node of type T and tags it with the table id and texture type; it is not added
		/// to the rack here.
		/// </summary>
		public T Create<T>(string parTableId,
			sollalix_Texture parTextureType)
			where T : DiceFace
		{
			T f;

			try
			{
				f = NodeCreate<T>(c_node);
				f.atTableId = parTableId;
				f.atTexture = parTextureType;
			}
			catch (Exception x)
			{
				f = null;
				GearPlatform.ShowException(x, Name, "Create");
			}

			return f;
		}

		/// <summary>
		/// The position is assigned before the base Add, so the new face goes one past the last
		/// position, or to -1 in an empty rack.
		/// </summary>
		public DiceFace Add(DiceFace parFace)
		{
			parFace.atPosition = NextPosition();
			base.Add(parFace);

			return parFace;
		}

		public RackFace(RawXml parRawXml) : base(parRawXml, false) { Init<DiceFace>(); }

		public RackFace() { }
	}
}
