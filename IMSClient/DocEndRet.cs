/*
 * Immutable result of ending a document: its ID, whether it was closed, and the counts NColliD and
 * NColliND, both defaulting to 0.
 */
namespace IMSClient
{
    public class DocEndRet
    {
        public int IDDocumento { get; private set; }
        public bool DocClosed { get; private set; }
        public int NColliD { get; private set; }
        public int NColliND { get; private set; }

        public DocEndRet(int idDocumento, bool docClosed, int nColliD = 0, int nColliND = 0)
        {
            IDDocumento = idDocumento;
            DocClosed = docClosed;
            NColliD = nColliD;
            NColliND = nColliND;
        }
    }
}
