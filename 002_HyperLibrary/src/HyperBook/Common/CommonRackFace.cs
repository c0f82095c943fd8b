/*
 * Adds faces to the scene's rack through the CommonInteract it is built with, and binds each new
 * face to that interact. The base virtual Add and AddAsync return null or default, so derived
 * classes override them and call the typed Add<T> or AddAsync<T>. Failures are shown on the screen
 * and yield null or default instead of throwing.
 */
namespace HyperBook.Common {
    using System;

    using SOLLALIX.Axis_Core;
    using SOLLALIX.Model_AppXml;
    using SOLLALIX.Model_Const;
    using SOLLALIX.Platform_3D;
    using System.Threading.Tasks;
    using SOLLALIX.Model_Core;

    public class CommonRackFace {
        private const string Name = "CommonRackFace";
        protected CommonInteract ndInteract { get; private set; }
        protected RackFace rcFace { get { return ndInteract.rcFace; } }
        protected LandScreen ndScreen { get { return ndInteract.ndScreen; } }

        public int Count() {
            return rcFace.ndCount;
        }
        public int Last() {
            return rcFace.ndCount - 1;
        }

        internal virtual async Task<CommonFace> AddAsync(string parTableId, sollalix_Texture parType, string parFileName) {
            return await GearAsync.WaitDefault<CommonFace>();
        }
        /// <summary>
        /// Waits for the typed add, then loads the texture from the file. Any exception, including
        /// one from the texture load, gives default.
        /// </summary>
        protected async Task<T> AddAsync<T>(string parTableId, sollalix_Texture parType, string parFileName) where T : CommonFace {
            T rzResult;
            try {
                rzResult = await GearAsync.WaitT<T>(Add<T>(parTableId, parType));
                rzResult.SetTexture(parFileName);
            } catch(Exception ex) {
                rzResult = default;
                ndScreen.ShowException(ex, Name, "AddAsync");
            }
            return rzResult;
        }


        /// <summary>
        /// Uses the overridable Add, so the face type comes from the derived class, then loads the
        /// texture from the raw bytes.
        /// </summary>
        internal virtual CommonFace Add(string parTableId, sollalix_Texture parType, byte[] parByte) {
            CommonFace rzResult;
            try {
                rzResult = Add(parTableId, parType);
                rzResult.SetTexture(parByte);
            } catch(Exception ex) {
                rzResult = null;
                ndScreen.ShowException(ex, Name, "Add");
            }
            return rzResult;
        }

        internal virtual CommonFace Add(string parTableId, sollalix_Texture parType) {
            return null;
        }
        protected T Add<T>(string parTableId, sollalix_Texture parType) where T : CommonFace {
            T rzResult;
            try {
                rzResult = rcFace.Add<T>(parTableId, parType);
                // atRowInit is set only when Init succeeds, and it gets the last rack index, e.g.
                // 4 when the rack holds 5 faces.
                if(rzResult.Init(ndInteract))
                    rzResult.atRowInit = Last();
            } catch(Exception ex) {
                rzResult = default;
                ndScreen.ShowException(ex, Name, "Add");
            }
            return rzResult;
        }

        public CommonRackFace(CommonInteract parInteract) {
            ndInteract = parInteract;
        }

        public virtual void Close() {
            ndInteract = null;
        }
    }
}
