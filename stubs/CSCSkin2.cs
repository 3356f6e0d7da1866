// Stand-in for CSCSkin2, SyraVia's native skin engine, which draws the skins and is not part of this build.
// It draws nothing: it holds what the calls tell it, whether it decorates the program's windows and which
// built-in skin is applied (Skinset.None: none), and it refuses every licence key.
using NorbeRel;

internal struct CSCSkin2 {
    internal int m_bDecorate;
    internal int m_bRegistered;
    internal Skinset m_SkinId;

    public static unsafe CSCSkin2* Construct(CSCSkin2* m) {
        m->m_bDecorate = 0;
        m->m_bRegistered = 0;
        m->m_SkinId = Skinset.None;
        return m;
    }

    public static unsafe int InitLicenKeys(CSCSkin2* m, string user, string company, string email, string key) {
        m->m_bRegistered = 0;
        return m->m_bRegistered;
    }

    public static unsafe void InitDecoration(CSCSkin2* m, bool bDecorate) {
        m->m_bDecorate = bDecorate ? 1 : 0;
    }

    public static unsafe void DeInitDecoration(CSCSkin2* m) {
        m->m_bDecorate = 0;
    }

    public static unsafe void ChangeSkin(CSCSkin2* m, Skinset skin) {
        m->m_SkinId = skin;
    }
}
