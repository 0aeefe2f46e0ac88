using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
    public static partial class SceneData
    {
        /// <summary>The parts the service jobs' popups and pages carry that the code reads (Facebook, options, rate us, the quit dialog).</summary>
        static partial void ServiceScenes()
        {
            // The Facebook invitation fills five message lines.
            var invite = Resources.Load<GameObject>("ConnectToFacebookPopup").GetComponent<ConnectToFaceBookPopup>();
            if (invite.transform.Find("messagesText1") == null)
                Engine.SetField(invite, "messagesText", Enumerable.Range(1, 5).Select(i => Child<TextMeshProUGUI>(invite, "messagesText" + i)).ToArray());

            // The privacy policy is a plain popup (text only).
            var privacy = Resources.Load<GameObject>("PrivacyPolicyPopup");
            if (privacy.GetComponent<BasePopup>() == null) privacy.AddComponent<BasePopup>();

            // Options: the language editor holds the two language toggles (one group) and its cancel and save buttons.
            var option = Resources.Load<Option>(nameof(Option));
            var editor = option.transform.Find("languageEditGroup");
            if (editor.GetComponent<ToggleGroup>() == null)
            {
                var group = editor.gameObject.AddComponent<ToggleGroup>();
                foreach (var name in new[] { "englishToggle", "thaiToggle", "cancelButton", "saveButton" })
                    option.transform.Find(name).SetParent(editor, false);
                foreach (var toggle in editor.GetComponentsInChildren<Toggle>(true)) toggle.group = group;
            }

            // Rate us: the three improvement choices are toggles of one group, named as the code reads them back.
            var improve = Resources.Load<GameObject>("RateUsImprovementPopup").transform;
            var choices = improve.Find("choiceToggleGroup").GetComponent<ToggleGroup>();
            for (int i = 1; i <= 3; i++)
            {
                var choice = improve.Find("choice" + i + "Toggle") ?? choices.transform.Find("Toggle" + i);
                choice.SetParent(choices.transform, false);
                choice.name = "Toggle" + i;
                choice.GetComponent<Toggle>().group = choices;
            }
            // The comment field shows what is typed in its comment text.
            var comment = improve.Find("commentInputField").GetComponent<InputField>();
            comment.textComponent = (improve.Find("commentText") ?? comment.transform.Find("commentText")).GetComponent<Text>();
            comment.textComponent.transform.SetParent(comment.transform, false);

            // The back button's quit dialog, a scene object: its texts and buttons inside the faded content, in a hidden container.
            var quit = new GameObject(nameof(QuitConfirmationPopup)).AddComponent<QuitConfirmationPopup>();
            quit.container = Node(quit, "container");
            quit.content = Child<CanvasGroup>(quit.container.transform, "content");
            quit.title_text = Child<TextMeshProUGUI>(quit.content, "title_text");
            quit.info_text = Child<TextMeshProUGUI>(quit.content, "info_text");
            quit.keepPlayingBtn = Child<Button>(quit.content, "keepPlayingBtn");
            quit.keepPlaying_btn_text = Child<TextMeshProUGUI>(quit.keepPlayingBtn, "keepPlaying_btn_text");
            quit.exitBtn = Child<Button>(quit.content, "exitBtn");
            quit.exit_btn_text = Child<TextMeshProUGUI>(quit.exitBtn, "exit_btn_text");
            Engine.SetField(quit, "closeButton", Child<Button>(quit.content, "closeButton"));
            quit.container.SetActive(false);
        }
    }
}
