using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
using MoreMountains.InventoryEngine;

/// <summary>
/// Representa uma janela de personagem.
/// Manipula os conteúdos, disposição, estado das mesmas.
/// Deve ser referenciado na hierarquia a janela de personagens para os seus filhos funcionarem corretamente.
/// </summary>
public class CharacterWindow : MonoBehaviour
{
    #region FIELDS

    /// <summary>
    /// Personagem da janela
    /// </summary>
    public Character Character;

    /// <summary>
    /// Ação a ser executada ao fechar a janela
    /// </summary>
    public System.Action OnCloseAction;




    #region EXPOSED FIELDS

    /// <summary>
    /// Painel de status do personagem
    /// </summary>
    [SerializeField] private OneCharacterPanel oneCharacterPanel;

    /// <summary>
    /// Nome simplesmente do personagem
    /// </summary>
    [SerializeField] private Text characterName;

    /// <summary>
    /// Texto que apresenta os tipos de grupo do personagem
    /// </summary>
    [SerializeField] private Text groupType;

    /// <summary>
    /// Painel de perks
    /// </summary>
    [SerializeField] private GameObject perksPanel;

    /// <summary>
    /// Texto de apresentação do personagem
    /// </summary>
    [SerializeField] private Text characterBio;

    /// <summary>
    /// Prefab dos slots de perk
    /// </summary>
    [SerializeField] private GameObject perkIconPrefab;

    /// <summary>
    /// Prefab do slots de buffs
    /// </summary>
    [SerializeField] private GameObject buffIconPrefab;

    /// <summary>
    /// Descrição da quest atual que o personagem está no momento
    /// </summary>
    [SerializeField] private Text questDescription;

    /// <summary>
    /// Possíveis inventários arranjados no prefab desta janela
    /// </summary>
    [SerializeField] private List<Inventory> inventories;
    public List<Inventory> Inventories { get { return inventories; } }

    /// <summary>
    /// Os slots que representam cada inventário
    /// </summary>
    [SerializeField] private List<InventoryDisplay> inventoryDisplays;
    public List<InventoryDisplay> InventoryDisplays { get { return inventoryDisplays; } }

    /// <summary>
    /// Som reproduzido no abrir desta janela
    /// </summary>
    [SerializeField] private AudioClip inventoryOpenAudio;

    /// <summary>
    /// Som reproduzido no fechar desta janela
    /// </summary>
    [SerializeField] private AudioClip inventoryCloseAudio;

    /// <summary>
    /// Painel de estatísticas
    /// </summary>
    [SerializeField] private GameObject statsPanel;

    #endregion

    #region PRIVATE FIELDS

    /// <summary>
    /// Canvas group da janela que define opacidade e se recebe foco
    /// </summary>
    private CanvasGroup canvasGroup;

    /// <summary>
    /// Status ativo da janela
    /// </summary>
    private bool isActive;
    public bool IsActive { get { return isActive; } }

    #endregion

    #endregion

    #region METHODS

    /// <summary>
    /// Configura esta janela de personagem.
    /// Deve ser chamada quando a janela estiver desativada.
    /// </summary>
    /// <param name="character">Personagem para configurar a janela</param>
    public void Setup(Character character)
    {
        // The field is assigned first because SetupGroupTypes reads Character rather than the
        // parameter.
        Character = character;

        // Status panel setup
        oneCharacterPanel.Character = character;

        // Definindo o nome simples do personagem
        characterName.text = character.LocalizedCharacterName;

        // Definindo bio do personagem
        characterBio.text = character.LocalizedCharacterBio;

        // Configurando os tipos de grupo que o personagem faz parte
        SetupGroupTypes();

        // Configurando as perks no painel
        SetupPerkIcons(character.Perks);

        // Configurando os buffs no painel
        SetupBuffIcons(character.Buffs);

        // Registrando eventos com base no registro ou desregistro de um buff
        Character.OnBuffRegister += OnBuffRegisterUnregister;
        // Both events share one handler, since any buff change triggers the same full rebuild of
        // the icons.
        Character.OnBuffUnregister += OnBuffRegisterUnregister;

        // Adicionando o nome do personagem ao inventário
        foreach (Inventory inv in inventories)
            inv.name = character.CharacterName.ToLower() + inv.name;

        // Each display's target is rebuilt from the same lowercase prefix, so it must match the
        // renamed inventory. For example, with CharacterName "Ana" and a target of "MainDisplay",
        // the target becomes "anaMain", which fits an inventory renamed from "Main".
        foreach (InventoryDisplay inv in inventoryDisplays)
            inv.TargetInventoryName = character.CharacterName.ToLower() + inv.TargetInventoryName.Replace("Display", "");
    }

    /// <summary>
    /// Exibe a janela do personagem.
    /// Isso inclui atualizar o conteúdo textual para refletir o status do personagem.
    /// O status ativo deve ser mudado para true.
    /// A opacidade do canvasGroup deve ser setada para 1.
    /// Os valores de interactable e blockRaycast devem ser setados para true.
    /// </summary>
    public void Show()
    {
        RefreshContent();

        RefreshPerksAndBuffs();

        // The window is hidden through the CanvasGroup instead of deactivating the GameObject, so
        // this component keeps receiving buff events.
        canvasGroup.alpha = 1;
        canvasGroup.interactable = true;
        // Raycasts are blocked only while the window is shown, so a hidden window cannot catch
        // clicks.
        canvasGroup.blocksRaycasts = true;

        isActive = true;

        ToggleStatsPanelOverride(true);

        ManagerBase<AudioManager>.Instance.PlayUnique(inventoryOpenAudio);
    }

    /// <summary>
    /// Esconde a janela do personagem, configurando os valores de canvasGroup. Deve setar estado desta janela como inativo.
    /// Visibilidade dos itens deve ser desabilitada, responsividade removida, alpha na canvasGroup deve ser zerado.
    /// </summary>
    public void Hide()
    {
        canvasGroup.alpha = 0;
        canvasGroup.interactable = false;
        // With alpha at 0 and raycasts off, the window stays in the hierarchy but is neither
        // visible nor clickable.
        canvasGroup.blocksRaycasts = false;

        isActive = false;

        ToggleStatsPanelOverride(false);

        ManagerBase<AudioManager>.Instance.PlayUnique(inventoryCloseAudio);
    }

    /// <summary>
    /// Fecha com a janela, ocultando-a e executando possivel função durante esta operação.
    /// </summary>
    public void OnClose()
    {
        Hide();

        // The close callback is optional and runs only after the window is already hidden.
        if (OnCloseAction != null)
            OnCloseAction();
    }

    /// <summary>
    /// This reads Character without a null check, so Setup must have run first. It runs on every
    /// buff change even while the window is hidden.
    /// </summary>
    public void RefreshPerksAndBuffs()
    {
        // Reset de painel
        CleanPerksPanel();

        // Reconfigurando as perks no painel
        SetupPerkIcons(Character.Perks);

        // Reconfigurando os buffs no painel
        SetupBuffIcons(Character.Buffs);
    }

    #region PRIVATE METHODS

    /// <summary>
    /// Atualiza o conteúdo da janela para mostrar os textos mais recentes do personagem
    /// </summary>
    private void RefreshContent()
    {
        // This guard covers only the quest text. Show still needs Setup first, because
        // RefreshPerksAndBuffs dereferences Character.
        if (Character != null)
            questDescription.text = Character.LocalizedQuestDescription;
    }

    /// <summary>
    /// Logica inicial. Aqui deve ser resgatado componentes que devem ser setados em outros componentes, ou deve ser colocada em "espera" esta janela pela primeira vez.
    /// </summary>
    private void Awake()
    {
        // Recurso canvasGroup da janela usado para configurar os estados
        canvasGroup = GetComponent<CanvasGroup>();
    }

    /// <summary>
    /// Reseta o painel de perks para tirar o exceto e poder criar outros
    /// </summary>
    private void CleanPerksPanel()
    {
        foreach (Transform child in perksPanel.transform)
        {
            // Destroy is deferred until the end of the frame, so the loop over the transform is
            // not disturbed while children are removed.
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Popula o painel de perks com os slots mostrando as perks adquiridas
    /// </summary>
    /// <param name="perks">Perks a instanciar os slots</param>
    private void SetupPerkIcons(List<Perk> perks)
    {
        GameObject go;
        // A null list throws here, while an empty list simply leaves the panel without icons.
        foreach (Perk perk in perks)
        {
            go = Instantiate(perkIconPrefab, perksPanel.transform);
            go.GetComponent<PerkIcon>().Setup(perk);
        }
    }

    /// <summary>
    /// Monta os buffs para mostrar na janela de personagem.
    /// </summary>
    /// <param name="buffs">Buffs a mostrar</param>
    private void SetupBuffIcons(List<BuffBase> buffs)
    {
        GameObject go;
        foreach (BuffBase buff in buffs)
        {
            // Buff icons are parented to perksPanel as well, so CleanPerksPanel clears both kinds
            // of icon and a refresh must always rebuild both.
            go = Instantiate(buffIconPrefab, perksPanel.transform);
            go.GetComponent<BuffIcon>().Setup(buff);
        }
    }

    /// <summary>
    /// Configura os grupos do personagem para informar seus tipos
    /// </summary>
    private void SetupGroupTypes()
    {
        groupType.text = Character.LocalizedRichCharacterGroups;
    }

    /// <summary>
    /// Evento que é chamado quando registra ou desregistra um buff no personagem da janela
    /// </summary>
    /// <param name="buff">Buff que se registrou ou desregistrou no personagem</param>
    private void OnBuffRegisterUnregister(BuffBase buff)
    {
        RefreshPerksAndBuffs();
    }





    private void ToggleStatsPanelOverride(bool state)
    {
        // GetComponentsInChildren also returns the canvas on statsPanel itself, and the parent
        // check below skips it.
        foreach (Canvas canvas in statsPanel.GetComponentsInChildren<Canvas>())
        {
            // Ativando manualmente os canvas desdendentes de StatusPanel no overrideSorting
            // Mudar apenas do nível mais baixo (StatusPanel) não reflete as alterações em seus filhos, que precisam dessa atualização aplicada também

            // Ativando para ordenar pelo sorting layer e order in layer pra garantir que o desenho dos elementos aconteça na ordem certa
            if (canvas.transform.parent == statsPanel.transform)
                canvas.overrideSorting = state;
        }
    }

    #endregion

    #endregion
}
