/*
 * Builds the level's goal widgets: for each goal with a positive count it creates a LevelObjective
 * in the objectives panel and a linked LevelStartObjective in the level-start panel. Level items
 * are counted from the board's item tokens first; on an already completed level they are all
 * merged into one gold-bag objective. The fixed board objectives follow in a set order, which
 * becomes the panel order. CrystalFound advances item counts afterwards, and the static instance
 * lives from Awake to OnDisable.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class LevelObjectives : MonoBehaviour
{
    public static LevelObjectives instance;
    public List<LevelObjective> Objectives = new List<LevelObjective>();

    public LevelObjective ChestObjective;
    public GameObject ObjectivesPanel;
    public GameObject ObjectivesLevelStart;

    private void Awake()
    {
        instance = this;
    }

    public void OnDisable()
    {
        instance = null;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void UpdateObjectives()
    {
        //Procura todas coisas para restaurar...
        foreach (BoardLevelItem item in Board.board.LevelItems.Items)
        {
            foreach (Token t in Board.board.LevelItemsList)
            {
                // Tokens are matched to an item by sprite name; every match adds one to item.Qtde,
                // so three such tokens add 3.
                if (t.ItemSprite.sprite.name == item.Item)
                {
                    item.Qtde++;
                    // On a completed level each matched token is redrawn as a gold bag.
                    if (Main.main.player.SaveData.LevelInfo(Main.main.player.SaveData.Level).Completed == true)
                    {
                        t.ItemSprite.sprite = Board.board.getTokenSprite("bag_gold");
                    }
                }
            }

            if (item.Qtde > 0)
            {
                // Items with no matching tokens on the board get no widget.
                AddObjective(Board.board.LevelItemSprite(item.Item), item);
            }
        }

        // Each board objective gets a widget only if its Qtde is positive; the call order here is
        // the order of widgets in the panel.
        if (Board.board.Objectives.EarthGoldNugget.Qtde > 0)
        {
            AddObjective("gold_nugget_big", Board.board.Objectives.EarthGoldNugget);
        }


        if (Board.board.Objectives.GoldTile.Qtde > 0)
        {
            AddObjective("golden_tile", Board.board.Objectives.GoldTile);
        }

        if (Board.board.Objectives.Token1.Qtde > 0)
        {
            AddObjective(Board.board.Objectives.Token1.spriteId, Board.board.Objectives.Token1);
        }

        if (Board.board.Objectives.Token2.Qtde > 0)
        {
            AddObjective(Board.board.Objectives.Token2.spriteId, Board.board.Objectives.Token2);
        }

        if (Board.board.Objectives.Token3.Qtde > 0)
        {
            AddObjective(Board.board.Objectives.Token3.spriteId, Board.board.Objectives.Token3);
        }

        if (Board.board.Objectives.Token4.Qtde > 0)
        {
            AddObjective(Board.board.Objectives.Token4.spriteId, Board.board.Objectives.Token4);
        }

        if (Board.board.Objectives.Token5.Qtde > 0)
        {
            AddObjective(Board.board.Objectives.Token5.spriteId, Board.board.Objectives.Token5);
        }

        if (Board.board.Objectives.Box.Qtde > 0)
        {
            AddObjective("box", Board.board.Objectives.Box);
        }

        if (Board.board.Objectives.Rock.Qtde > 0)
        {
            AddObjective("rock_01", Board.board.Objectives.Rock);
        }

        if (Board.board.Objectives.Chain.Qtde > 0)
        {
            AddObjective("chain", Board.board.Objectives.Chain);
        }

        if (Board.board.Objectives.Earth.Qtde > 0)
        {
            AddObjective("earth_02", Board.board.Objectives.Earth);
        }

        if (Board.board.Objectives.Ice.Qtde > 0)
        {
            AddObjective("ice_01", Board.board.Objectives.Ice);
        }

        if (Board.board.Objectives.Metal.Qtde > 0)
        {
            AddObjective("metal_01", Board.board.Objectives.Metal);
        }


    }

    private void AddObjective(Sprite sprite, BoardLevelItem boardLevelItem)
    {
        
        // On a completed level every item shares ChestObjective: the first call creates it with
        // its own count, later ones add theirs and drop to zero, e.g. items of 2 and 3 give a
        // chest of 5.
        LevelObjective obj;
        //Cria o resumo na coluna da direita
        if (Main.main.player.SaveData.LevelInfo(Main.main.player.SaveData.Level).Completed)
        {
            if (ChestObjective == null)
            {

                obj = ((GameObject)Instantiate(Resources.Load("Prefabs/LevelObjective"))).GetComponent<LevelObjective>();

                obj.transform.SetParent(ObjectivesPanel.transform);
                obj.transform.localPosition = Vector3.zero;
                obj.Set(Board.board.getTokenSprite("bag_gold"), boardLevelItem);
                ChestObjective = obj;
                Objectives.Add(obj);
                obj.ObjectiveItem.Qtde = boardLevelItem.Qtde;
            }
            else
            {
                obj = ChestObjective;
                obj.ObjectiveItem.Qtde += boardLevelItem.Qtde;
                boardLevelItem.Qtde = 0;
            }
            // The chest's item is renamed to bag_gold, so only CrystalFound with that name
            // advances it.
            obj.ObjectiveItem.Item = "bag_gold";
            
        }
        else
        {
            obj = ((GameObject)Instantiate(Resources.Load("Prefabs/LevelObjective"))).GetComponent<LevelObjective>();
            obj.transform.SetParent(ObjectivesPanel.transform);
            Objectives.Add(obj);
            obj.Set(sprite, boardLevelItem);
        }

                
        //Cria o objectivo do estilo "Cruz tal vezes"
        GameObject objLS = (GameObject)Instantiate(Resources.Load("Prefabs/LevelStartObjective"));
        // A level-start entry is made on every call, so in the merged case several entries point
        // at the same chest widget.
        objLS.transform.SetParent(ObjectivesLevelStart.transform);
        objLS.GetComponent<LevelStartObjective>().LevelObjective = obj;
        
    }

    private void AddObjective(string spriteId, BoardObjective _objective)
    {



        GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/LevelObjective"));
        // The widget is parented here while Set runs and moved into the objectives panel
        // afterwards.
        obj.transform.SetParent(transform);

        obj.GetComponent<LevelObjective>().Set(spriteId, _objective);
        obj.transform.SetParent(ObjectivesPanel.transform);
        Objectives.Add(obj.GetComponent<LevelObjective>());

        GameObject objLS = (GameObject)Instantiate(Resources.Load("Prefabs/LevelStartObjective"));
        objLS.transform.SetParent(ObjectivesLevelStart.transform);

        objLS.GetComponent<LevelStartObjective>().LevelObjective = obj.GetComponent<LevelObjective>();
    }

    /// <summary>
    /// Linear search by reference among the created widgets; returns null when no widget was built
    /// for that objective, e.g. when its Qtde was zero.
    /// </summary>
    public LevelObjective GetSpecialObjective(BoardObjective _qual)
    {
        foreach (LevelObjective l in Objectives)
        {
            if (l.Objective == _qual)
                return l;
        }

        return null;
    }


    /// <summary>
    /// Adds one completed unit to every level-item widget whose item name matches; each widget's
    /// FixedUpdate then counts its label down.
    /// </summary>
    public void CrystalFound(string Item)
    {


        foreach (LevelObjective l in Objectives)
        {


            if (l.ObjectiveType == ObjectiveType.LevelItem)
            {
                if (l.ObjectiveItem.Item == Item)
                {
                    l.ObjectiveItem.QtdeCompleted++;
                }

            }
        }


    }

}
