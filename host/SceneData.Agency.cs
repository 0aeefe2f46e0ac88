using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host
{
    public static partial class SceneData
    {
        /// <summary>
        /// The Agency page (J9): the table of the squad's players (the row, its shirt and the dragged shirt as
        /// prefabs, the fame column's sort header) and the promote table with its three slots, each part under the
        /// object the code switches.
        /// </summary>
        static partial void AgencyScenes()
        {
            var agency = Resources.Load<Agency>(nameof(Agency));
            if (agency.GetComponentInChildren<AgencyTablePage>(true) != null) return;
            var table = Child<AgencyTablePage>(agency);
            // The page scrolls sideways (the table's main content); the rows scroll in the table's viewport.
            Set(table, "mainContent", agency.gameObject.AddComponent<ScrollViewNested>());
            var viewport = Field<RectTransform>(table, "tableViewport");
            viewport.gameObject.AddComponent<ScrollViewNested>();
            Field<RectTransform>(table, "tableContent").SetParent(viewport, false);
            // The shared shirt is made from its prefab when the page first shows.
            Set(table, "entity", null);
            // The row and the two shirts are prefabs: active templates under an inactive holder; a shirt wears the club's jersey.
            Templates(table, "agencyPlayerNode", "playerEntityPrefab", "shirtTemplatePrefab");
            foreach (var shirt in new[] { "playerEntityPrefab", "shirtTemplatePrefab" })
                Field<Component>(table, shirt).gameObject.AddComponent<SetJerseyTemplate>();
            var dragged = Field<ShirtTemplate>(table, "shirtTemplatePrefab");
            Set(dragged, "_playerEntity", dragged.GetComponent<PlayerEntity>());
            // The fame column's header, which the table sorts by each time it shows.
            var fame = Child<SortingButton>(table, "fameSortButton");
            fame.buttontype = SortButtonType.PlayerFame;
            Engine.SetField(table, "sortingButtonList", new List<SortingButton> { fame });

            // The promote table: the cost inside the start button, the time left inside the countdown button, the cancel
            // popup (hidden, faded by its canvas group) with its time left and buttons, the message inside its backdrop.
            var promote = Field<PromotePlayerTable>(table, "promotePlayerTable");
            Under(promote, "startPromoteButton", "tokenText", "cashText");
            Under(promote, "promotingTimeButton", "promotingTimeImage", "promotingTimeText");
            var cancel = Field<GameObject>(promote, "cancelPopup");
            Set(promote, "canvasCancelPopup", cancel.AddComponent<CanvasGroup>());
            Under(promote, "cancelPopup", "timePromoteText", "timePromoteImage", "cancelPromoteButton", "backCancelPromoteButton");
            cancel.SetActive(false);
            Under(promote, "backdropPopup", "backdropText");
            // Each slot: its fame need inside the lock group, the promoted player inside the promoting group, and the
            // drop group's two looks.
            promote.PromoteSlots = Enumerable.Range(1, 3).Select(i =>
            {
                var slot = Child<PromoteSlot>(promote, "slot" + i);
                Under(slot, "lockGroup", "lockText");
                Under(slot, "promotingGroup", "closePromotingButton", "numberText", "nameText", "fameText", "addFameText", "fameUpImage");
                Under(slot, "dropGroup", "activeDropGroup", "deactiveDropGroup");
                return slot;
            }).ToArray();
        }
    }
}
