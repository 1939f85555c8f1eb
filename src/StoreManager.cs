/*
 * StoreContent describes one store entry: its key, content type, payment kind, gold cost and
 * in-app product. StoreManager finds entries by product id or by key. It also steps forward or
 * backward through the serialized character list, wrapping at both ends. It logs one loaded
 * property once properties have been loaded.
 */
using UnityEngine;
using System.Linq;
using CharacterProperties;

[System.Serializable]
public class StoreContent {
    [System.Serializable]
    public class InAppProduct {
        public string id_Product;
        public string cost_Product;
    }

    public string ContentKey;  // == Content ID
    public TYPE_CONTENT TypeContent;
    public TYPE_PAYMENT TypePayment;
    public long CostGold;
    public InAppProduct Product;

}

public class StoreManager : MonoSingleton<StoreManager> {

    [SerializeField]
    private StoreContent[] m_storeContent;

    [SerializeField]
    private CHARACTER_TYPE[] m_listCharacterStore;

    private void Awake() {
        initComponent();
        registerAction();
    }

    private void initComponent() {
    }

    private void registerAction() {
        ApiSingleton<GameControl>.Api.onLoadPropertyAfterLoad += onLoadPropertyAfterLoad;
    }

    private void OnDestroy() {
    }

    public void CreateView() {

    }

    private void onLoadPropertyAfterLoad(ActiveProperties obj) {
        // Logs the loaded value at error level; nothing is stored.
        Debug.LogError("Load tamsin = " + obj.GetFloat("Tamsin"));
    }

    public StoreContent GetStoreContentByIdProduct(string idProduct) {
        // First throws InvalidOperationException when no entry matches, so a missing id surfaces
        // as that exception.
        StoreContent _content = m_storeContent.First(content => content.Product.id_Product == idProduct);
        Assert.True(_content != null, "Store content " + idProduct + " is null");
        return _content;
    }

    public StoreContent GetStoreContent(string _contentKey) {
        StoreContent _content = m_storeContent.First(content => content.ContentKey == _contentKey);
        Assert.True(_content != null, "Store content " + _contentKey + " is null");
        return _content;
    }

    public CHARACTER_TYPE GetNextTypeCharacter(CHARACTER_TYPE characterType) {
        // FindIndex gives -1 for a type that is not in the list. The increment then makes it 0, so
        // an unknown type yields the first entry.
        int currentIndex = System.Array.FindIndex(m_listCharacterStore, c => c == characterType);

        currentIndex++;

        // Wraps past the end. For example, in C1, C2, C3, asking after C3 gives index 3 and
        // returns C1.
        if (currentIndex >= m_listCharacterStore.Length) {
            currentIndex = 0;
        }

        return m_listCharacterStore[currentIndex];

    }

    public CHARACTER_TYPE GetPrevTypeCharacter(CHARACTER_TYPE characterType) {
        int currentIndex = System.Array.FindIndex(m_listCharacterStore, c => c == characterType);

        currentIndex--;

        // Wraps before the start. For example, C1 at index 0 becomes -1 and returns the last
        // entry. An unknown type, -1 becoming -2, also returns the last entry.
        if (currentIndex < 0) {
            currentIndex = m_listCharacterStore.Length - 1;
        }

        return m_listCharacterStore[currentIndex];
    }
}
