namespace PriviRex.Responses
{
    public class QueueNumberResponse
    {
        //Возвращаем данные о номере очереди
        public int QueueNumber { get; set; } //Номер очереди
        /// <summary>
        /// Set only when the child is in the privileged queue.
        /// </summary>
        public int PrivilageQueueNumber { get; set; } //Если ребёнок есть льготнике, то покажет его номер в льготной очереди, указывается если есть льготная очередь
        public string ChildrenFullName { get; set; } //ФИО ребёнка
        public string ChildBirthDate { get; set; } //Дата рождения ребёнка
    }
}
