// Что происходит после завершения диалога
public enum DialogueCompletionType
{
    ActivatePhoneThenLoadScene, // Активируем телефон, сцена загружается от телефона
    LoadSceneImmediately,       // Сразу загружаем сцену
    ActivateGirlThenTalk        // Активируем девушку для следующего разговора
}
