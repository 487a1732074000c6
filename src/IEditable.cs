/*
 * Abstract base exposing a settable integer dirty flag and an enum naming its states.
 */
namespace braviRel
{
    public abstract class IEditable
    {
        private int dirtyFlag;
        /// <summary>
        /// Typed int, so DirtyFlagTypes values need a cast.
        /// </summary>
        public int DirtyFlag
        {
            get { return dirtyFlag; }
            set { dirtyFlag = value; }
        }

        public enum DirtyFlagTypes
        {
            NoChange,
            StatusChanged,
            NewFolioItem,
            TemporaryState
        }
    }
}
