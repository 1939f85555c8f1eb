/*
 * On Start, copies the mesh of the MeshFilter and of the SkinnedMeshRenderer, when each is
 * present. It then reverses face winding per submesh and/or negates the normals, and assigns the
 * copy back. The shared mesh asset itself is left untouched.
 */
using UnityEngine;

public class MeshInverter : MonoBehaviour {

	public bool	InvertFaces		=	true;
	public bool	InvertNormals	=	true;


	void Start () {
		Init();
	}
	
	public void Init () {

		MeshFilter mf = GetComponent<MeshFilter>();
		if (mf != null) {
			Mesh m = Instantiate(mf.sharedMesh);
			Process(m);
			mf.sharedMesh = m;
		}

		SkinnedMeshRenderer smr = GetComponent<SkinnedMeshRenderer>();
		if (smr != null) {
			Mesh m = Instantiate(smr.sharedMesh);
			Process(m);
			smr.sharedMesh = m;			
		}

	}


	void Process (Mesh m) {

		int c = m.subMeshCount;

		for (int i=0; i<c; i++) {


			if (InvertFaces) {

				MeshTopology topo = m.GetTopology(i);
				int [] inds =	m.GetIndices(i);

				if (topo == MeshTopology.Quads) {
					for (int q=0; q<inds.Length; q+=4) {
						// Reverses each quad. The indices a, b, c, d become d, c, b, a.
						int t = inds[q];
						inds[q] = inds[q+3];
						inds[q+3] = t;
						t = inds[q+1];
						inds[q+1] = inds[q+2];
						inds[q+2] = t;
					}
				}
				else if (topo == MeshTopology.Triangles) {
					for (int t=0; t<inds.Length; t+=3) {
						// Swapping the first two indices reverses the winding. For example, a, b,
						// c becomes b, a, c.
						int v = inds[t];
						inds[t] = inds[t+1];
						inds[t+1] = v;
					}
				}

				// Topologies other than quads and triangles, such as lines or points, are written
				// back unchanged.
				m.SetIndices(inds, topo, i);
			}

		}

		if (InvertNormals) {
			// Negated normals light the flipped faces from the other side.
			Vector3 [] ns =	m.normals;
			for (int i=0; i<ns.Length; i++)
				ns[i] = -ns[i]; 
			m.normals = ns;
		}
			
	}



}
