/*
 * Declares an empty class with only a parameterless constructor.
 */
using System.Web;

namespace braviRel {
    public class FolioConstants {
        public FolioConstants() {
        }
    }
}
